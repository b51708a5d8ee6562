/*
 * Points the five thumbnail sprites at names built from the current level, so level 3 gives
 * thumb_block_3_1 through thumb_block_3_5; all five slots must be assigned.
 */
using UnityEngine;

public class ThumbnailChanger : MonoBehaviour {

	private const string PREFIX_SPRITE_NAME = "thumb_block_";
	public UISprite[] sprites = new UISprite[5];


	public void changeSprite()
	{
		sprites[0].spriteName = PREFIX_SPRITE_NAME + LevelManager.currentLevel + "_1";
		sprites[1].spriteName = PREFIX_SPRITE_NAME + LevelManager.currentLevel + "_2";
		sprites[2].spriteName = PREFIX_SPRITE_NAME + LevelManager.currentLevel + "_3";
		sprites[3].spriteName = PREFIX_SPRITE_NAME + LevelManager.currentLevel + "_4";
		sprites[4].spriteName = PREFIX_SPRITE_NAME + LevelManager.currentLevel + "_5";
	}


}
