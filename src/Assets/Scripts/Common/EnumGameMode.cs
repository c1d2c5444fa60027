// Game modes beyond GlobalVariables.gameMode's 0-10 (classic ... story). SpecialSubject = 11, after the real
// modes, so no level type of WorldLevelStarsPoints selects SoundManager's location-theme music by accident.
public enum EnumGameMode
{
	SpecialSubject = 11
}
