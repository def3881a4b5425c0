/*
 * Static holder for one private string field; being static, a single copy is shared across the
 * application domain.
 */
namespace Shared
{
    public static class SharedStrings
    {
        private static string cachedText;
    }
}
