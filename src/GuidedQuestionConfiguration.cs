/*
 * Fixed answer labels for guided questions, plus a default "All" value.
 */
namespace Miravia.Application
{
    public struct GuidedQuestionDefaultOptions
    {
        public const string Yes = "Yes";
        public const string No = "No";
        public const string NotSure = "Not Sure";
    }

    public struct GuidedQuestionDefaultValues
    {
        public const string All = "All";
    }
}
