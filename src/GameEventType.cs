/// <summary>
/// Kinds of game events, grouped as page, in-game, time-trial, achievement, ad, billing,
/// app-lifecycle and logging events; Unknown is the default value.
/// </summary>
public enum GameEventType {
	Unknown,
	PageStart,			PageEnd,
	InGameStart,		InGameReset,	InGameCompleted,		InGameReplay,
	TimeTrialStart,		TimeTrialCompleted,

	AchievementCompleted,

	AdFullscreenShow,

	BillingInitOK,		BillingInitFailed,
	BillingBuy,			BillingCancelled,	BillingConsumeFailed,	BillingConsumed,

	AppOnStart,			AppOnPause,			AppOnUnPause,			AppOnExit,

	LogEvent,
	LogEventTimed,
	LogEndTimedEvent,
}
