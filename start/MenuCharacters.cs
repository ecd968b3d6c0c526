// The start program's menu characters: the Characters/Menu/<Character> prefabs the VS, Fail and Success dialogs show.
using UnityEngine;

namespace Start
{
	public static class MenuCharacters
	{
		public static void Register()
		{
			foreach (Character character in System.Enum.GetValues(typeof(Character)))
			{
				if (character == Character.none) continue;
				string name = character.ToString();
				EngineHost.RegisterPrefab(MapDialog_VS.CHARACTER_PATH + name, EngineHost.Prefab(() => Make(name)));
			}
		}

		/// <summary>A character holding its bottle, with the win and lose clips whose ends call AvatarMenu's *_Complete events.</summary>
		private static GameObject Make(string pName)
		{
			AvatarMenu avatar = Build.Node<AvatarMenu>(pName);
			avatar.valmeniaBottle = Build.Node("Bottle", avatar.transform, new Vector3(0.3f, 1f, 0f));
			Build.Anim(avatar.gameObject, null,
				Build.Clip(AvatarMenu.ANIMATION_LOSE, 1.5f, WrapMode.Once, 1.5f, "Event_Lose_Complete"),
				Build.Clip(AvatarMenu.ANIMATION_LOSE_IDLE, 1f, WrapMode.Loop),
				Build.Clip(AvatarMenu.ANIMATION_WIN, 1.5f, WrapMode.Once, 1.5f, "Event_Win_Complete"),
				Build.Clip(AvatarMenu.ANIMATION_WIN_IDLE, 1f, WrapMode.Loop));
			return avatar.gameObject;
		}
	}
}
