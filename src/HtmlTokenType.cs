/*
 * Kinds of HTML token, from tag delimiters and names to text, comments and end of input.
 */
namespace Miravia.Application
{
    internal enum HtmlTokenType
    {
        OpeningTagStart,
        ClosingTagStart,
        TagEnd,
        EmptyTagEnd,
        EqualSign,
        Name,
        Atom,
        Text,
        Comment,
        Eof
    }
}
