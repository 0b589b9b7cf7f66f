namespace WELNEFEN.Sync.Manager
{
    /// <summary>
    /// Declares no members, so any type can take the interface at no cost.
    /// </summary>
    public interface IIMAPIdleClass
    {
    }

    public interface IIMAPIdleFactory
    {
    }
}
