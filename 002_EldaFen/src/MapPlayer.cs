/*
 * Activates only the child whose name matches the given character, ignoring case, and hides every
 * other child.
 */
using UnityEngine;

public class MapPlayer : MonoBehaviour
{
    public GameObject[] characters;

    public void Init(Character pCharacter)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].SetActive(characters[i].name.ToLower() == pCharacter.ToString().ToLower());
        }
    }
}
