/// <summary>
/// Lists the game's possible states, from LIMBO through gameplay, menus, credits and DEBUG.
/// </summary>
public enum Gamestate
{LIMBO, START, INTRO, GAME, GAMEOVER, GAMEDIALOGUE, GAMEPAUSED, CONFIRM, OPTIONS, CREDITSPAGE, CREDITSROLL, IAP, DEBUG, }
