/*
 * Enumerates the game's eleven modes, numbered implicitly from zero in declaration order.
 */
using UnityEngine;

public enum GameMode {
	TALKING,
	PLAYING,
	CUTSCENE,
	NOTEBOOK,
	ARTICLE,
	MINIMAP,
	BACKGROUND,
	EXTRO,
	MENU,
	GAMEOVER,
	EMPTY
}
