using UnityEngine;

/// <summary>
/// Level button on the map. Input is ignored unless the level is ready, so locked levels never
/// raise __released.
/// </summary>
public class MapButton : UIButton
{
    #region Constants
    private const string ANIMATION_REVEAL = "Map Button Reveal";
    private const string ANIMATION_REVEAL_SCORE = "Map Button Reveal Score";
    private const string ANIMATION_HIDE_SCORE = "Map Button Hide Score";
    /// <summary>
    /// Stars grow from this near-zero scale up to their own scale.
    /// </summary>
    private static readonly Vector3 STARS_FROM = new Vector3(0.001f, 0.001f, 0.001f);
    #endregion
    #region Properties (Public)
    public FontSelector score;
    public NGUISprite[] stars;
    public NGUISprite[] starShadows;
    public NGUIWidget backgroundNormal;
    public NGUIWidget backgroundBonus;

    [HideInInspector]
    public string levelName;
    [HideInInspector]
    public int levelIndex;

    private DataLevel levelData;
    private DataPlayerProgression levelPlayer;
    [HideInInspector]
    public bool isReady;

    private bool starsActive;
    private float starsTime;
    private float starsTimeTotal = 0.3f;
    private int starsIndex;
    private Vector3 starsScale = new Vector3();
    private Vector3 starsTo;
    private System.Action __stars;
    #endregion

    #region Unity Functions
    private void Update()
    {
        Stars_Update();
    }
    #endregion
    public void Init(string pLevelName)
    {
        if (GlobalReference.data)
        {
            // Collect data.
            levelName = pLevelName;
            levelIndex = GlobalReference.data.levels.IndexFromName(levelName);
            levelData = GlobalReference.data.levels.FromName(levelName);
            levelPlayer = GlobalReference.data.player.Progression_BestFromName(levelName, GlobalReference.data.player.character);

            // Score is displayed as blank if the player hasn't played yet,
            // otherwise, display the actual score.
            score.SetText(string.Empty, false, ELanguage.None);
            if (levelPlayer != null)
            {
                score.SetText(levelPlayer.totalScore.ToString(), false, ELanguage.None);
            }
            // The score stays hidden until RevealScore.
            score.gameObject.SetActive(false);

            // The level will be revealer if the player has completed it before or
            // if the player has reached the previous level.
            isReady = GlobalReference.data.player.Progression_IsReady(levelIndex, GlobalReference.data.player.character);

            // Appearance.
            backgroundBonus.alpha = isReady ? 1f : 0.5f;
            // Levels that are not ready are drawn at half alpha.
            backgroundNormal.alpha = isReady ? 1f : 0.5f;

            // Turn off the opposite of what this level should be, i.e. if it is a normal level, turn off the
            // bonus background. It will cause an overlay if we don't turn off the opposite.
            backgroundBonus.gameObject.SetActive(levelData.type == DataLevel.LevelType.Bonus);
            backgroundNormal.gameObject.SetActive(levelData.type == DataLevel.LevelType.Normal);

            // Adjust the visibility of the stars.
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].gameObject.SetActive(isReady && levelPlayer != null && levelPlayer.stars > i);
                // Each slot shows exactly one of star or shadow.
                starShadows[i].gameObject.SetActive(!stars[i].gameObject.activeSelf);
            }
        }
    }

    public void Reveal()
    {
        gameObject.SetActive(true);

        // If this is a new reveal, we should reset the stars.
        for (int i = 0; i < stars.Length; i++)
        {
            // Stars are hidden and shadows shown so Stars can animate them in.
            stars[i].gameObject.SetActive(false);
            starShadows[i].gameObject.SetActive(!stars[i].gameObject.activeSelf);
        }

        // Play animations.
        GetComponent<Animation>().Play(ANIMATION_REVEAL);
        GetComponent<Animation>().Sample(); // Sample makes it update right away.
    }

    /// <summary>
    /// Instead of revealing everything as you would in Reveal(), only reveal the score
    /// and the rest of the button.
    /// </summary>
    public void RevealScore()
    {
        // Fast forward the reveal animation.
        GetComponent<Animation>()[ANIMATION_REVEAL].time = GetComponent<Animation>()[ANIMATION_REVEAL].length - 0.01f;
        // Jumps to 0.01 s before the end at near-zero speed and samples, which shows the end pose
        // without playing it. The speed is then restored to 1 so a later Reveal plays normally.
        GetComponent<Animation>()[ANIMATION_REVEAL].speed = 0.001f;
        GetComponent<Animation>().Play(ANIMATION_REVEAL);
        GetComponent<Animation>().Sample(); // Update now.
        GetComponent<Animation>().Stop();

        // Revert the reveal animation speed.
        GetComponent<Animation>()[ANIMATION_REVEAL].speed = 1f;

        // Show the score font.
        score.gameObject.SetActive(true);

        // Play the reveal-score animation.
        GetComponent<Animation>().Play(ANIMATION_REVEAL_SCORE);
        GetComponent<Animation>().Sample(); // Sample makes it update right away.
    }

    public void HideScore()
    {
        // Immediately start hiding animation.
        GetComponent<Animation>().Play(ANIMATION_HIDE_SCORE);
        GetComponent<Animation>().Sample(); // Sample makes it update right away.
    }

    public void Stars(System.Action pCallback)
    {
        __stars = pCallback;

        // With no record or zero stars, the callback runs at once.
        if (levelPlayer != null && levelPlayer.stars > 0)
        {
            // Enable the first star.
            starsIndex = 0;
            starsTime = 0;
            stars[starsIndex].gameObject.SetActive(true);
            // The target is captured before Stars_Lerp(0) shrinks the star, since the star's
            // current scale is its end size.
            starsTo = stars[starsIndex].transform.localScale;
            Stars_Lerp(0f);

            // Start animating them one by one.
            starsActive = true;
        }
        else if (__stars != null)
        {
            __stars();
        }
    }

    private void Stars_Update()
    {
        if (starsActive)
        {
            starsTime += Time.deltaTime;
            // Each star takes 0.3 s with ElasticOut, one after another, so 3 stars take about 0.9
            // s before the callback.
            if (starsTime >= starsTimeTotal)
            {
                // Reveal the star and its shadow.
                Stars_Lerp(1f);
                starShadows[starsIndex].gameObject.SetActive(false);

                // Step.
                starsIndex++;
                if (levelPlayer == null || starsIndex >= levelPlayer.stars)
                {
                    starsActive = false;
                    if (__stars != null)
                    {
                        __stars();
                    }
                }
                else
                {
                    // Going for next star.
                    starsTime = 0;
                    stars[starsIndex].gameObject.SetActive(true);
                    starsTo = stars[starsIndex].transform.localScale;
                    Stars_Lerp(0f);
                }
            }
            else
            {
                Stars_Lerp(starsTime / starsTimeTotal);
            }
        }
    }

    private void Stars_Lerp(float pRatio)
    {
        float alpha = TweenHelper.Ease(0f, 1f, pRatio, TweenHelper.EaseType.ElasticOut);
        stars[starsIndex].transform.localScale = STARS_FROM + ((starsTo - STARS_FROM) * alpha);
    }

    #region Events (Protected)
    protected override void Input_Pressed()
    {
        // Levels that are not ready block both press and release.
        if (isReady)
        {
            base.Input_Pressed();
        }
    }

    protected override void Input_Released()
    {
        if (isReady)
        {
            base.Input_Released();
        }
    }
    #endregion
    #region Events (Private)
    private void Event_Reveal_Complete()
    {

    }
    #endregion
}
