// Sound ids: the part before "___" is the sound folder, the rest the clip name (see SoundManager.GetClipPath).
public enum Sound
{
	None = 0,

	BGM___BG_Intro,
	BGM___BG_Lobby,
	BGM___BG_Battle,

	SE___UI_Button,
	SE___UI_PopupClose,
	SE___UI_Report,
	SE___UI_Reward,
	SE___QuickExpedition,
	SE___Boss_Alarm,

	SE___Battle_AttackBow,
	SE___Battle_AttackMelee,
	SE___Battle_AttackTanker,
	SE___Battle_Attacked,

	SE_BGOff___Battle_Win,
	SE_BGOff___Battle_Lose,

	Max
}
