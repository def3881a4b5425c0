// Stand-in of the host platform (not STOR's code): shared constants of the VCLib library (choice codes the
// inventory forms compare with).
namespace VCLib.Common
{
    public static class VCLibConst
    {
        /// <summary>Status of an inventory document: made and not held yet (code 0, "Создан").</summary>
        public const int STATUS_CREATED = 0;

        /// <summary>How an inventory element was made: added by the user (code 1, "ручной"; its goods taken from a contract
        /// element, counted by the scanner or typed).</summary>
        public const int TYPE_SCANER = 1;

        /// <summary>How an inventory element was made: formed from the rest on day (code 0; its goods fixed, its amount
        /// made up of the remains found).</summary>
        public const int TYPE_FORM = 0;

        /// <summary>Type of a scanned element: a code added by a scan (code 0).</summary>
        public const int ACTION_PLUS = 0;

        /// <summary>Type of a scanned element: a code not found on the shelf, written off (code 1).</summary>
        public const int ACTION_MINUS = 1;
    }
}
