namespace Infragistics.Guidance.Aqua.Model.Framework
{
    /// <summary>
    /// The criteria a command is run with.
    /// </summary>
    public class CommandCriteria
    {
    }
}
