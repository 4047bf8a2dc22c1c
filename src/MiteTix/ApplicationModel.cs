/*
 * Static score counter and an end-of-repair flag, starting false, shared process-wide.
 */
namespace MiteTix
{
    public static class ApplicationModel
    {
        public static int score;
        public static bool isEndOfRepair = false;
    }
}
