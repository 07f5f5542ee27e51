/*
 * Shared screen text; ViewAll holds the upper-case label "VIEW ALL".
 */
namespace Miravia.Application
{
    public struct ScreenConstants
    {
        public const string ViewAll = "VIEW ALL";
    }
}
