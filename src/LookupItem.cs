/*
 * Pairs display text with a value; the one-argument constructor uses the same string for both, so
 * "Ohio" gives Text and Value "Ohio".
 */
namespace Miravia.Application {
    public class LookupItem {

        public LookupItem() {
        }

        public LookupItem(string text) {
            Text = text;
            Value = text;
        }

        public LookupItem(string text, string value) {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }

        public string Value { get; set; }
    }
}
