// Stand-in of the host platform (not STOR's code): the icon a user message (ClientInformationException) is shown
// with. The values are those of System.Windows.Forms.MessageBoxIcon, so the client shell can cast one to the other.
namespace GEst.Common.UI
{
    public enum MessageBoxIcon
    {
        None = 0,
        Hand = 16,
        Stop = 16,
        Error = 16,
        Question = 32,
        Exclamation = 48,
        Warning = 48,
        Asterisk = 64,
        Information = 64,
    }
}
