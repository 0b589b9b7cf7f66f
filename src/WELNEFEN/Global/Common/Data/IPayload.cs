namespace WELNEFEN.Global.Common.Data
{
    /// <summary>
    /// Marks a table or data object that can travel as the payload of a response.
    /// </summary>
    public interface IPayload
    {
    }
}
