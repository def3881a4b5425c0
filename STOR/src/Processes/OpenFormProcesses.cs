/*
 * Holds a single string constant whose value is OpenExtraUserSearches.
 */
namespace STOR.Processes
{
    public class OpenFormProcesses
    {
        public const string ExtraUserSearches = "OpenExtraUserSearches";
    }
}
