/// <summary>
/// Contract for receivers that are handed game events through Notify.
/// </summary>
public interface CGameObserver {
	void Notify(CGameEvent gameEvent);
}	
