/// <summary>
/// Factory contract that creates an info panel holder and its effects object.
/// </summary>
public interface CPageInfoHolderEffects {
	CPageInfoHolder CreatePageInfoHolder();
	CPageInfoEffects CreatePageInfoEffects();
}
