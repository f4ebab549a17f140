/// <summary>
/// Level flow states, covering start-up and fade-in, resurrection, level start and goals, the intro
/// sequence, tutorial, warping and boosting.
/// </summary>
public enum ELevelState
{
	Invalid = 0,
	StartingUp,
	FadingInPause,
	FadingInProgress,
	LevelWarpScreen,
	ResurrectScreen,
	ResurrectEffect,
	LevelStartPause,
	LevelStartSettingUp,
	LevelStartTitle,
	LevelGoalCollect,
	LevelGoalReward,
	LevelProgress,
	IntroChasing,
	IntroSwooping,
	IntroCameraPan,
	IntroEnding,
	Tutorial,
	Warping,
	ItemBoosting,
	GenericBoosting
}
