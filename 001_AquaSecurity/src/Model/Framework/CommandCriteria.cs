namespace Infragistics.Guidance.Aqua.Model.Framework
{
    /// <summary>
    /// The criteria a command is run with.
    /// </summary>
    public class CommandCriteria
    {
        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
