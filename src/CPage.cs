/// <summary>
/// The base class of all basic pages in the application.
/// Inherits from <c>FContainer</c>.
/// One instance is created to represent each page, they must be
/// created/Activated and destroyed/de-activated.
/// </summary>
public class CPage : FContainer
{
    /// <summary>
    /// Pages are built empty; content is added in Start, which the page manager calls after adding
    /// the page to the stage.
    /// </summary>
    public CPage()
    {
    }

    public virtual void Start()
    {
    }
}
