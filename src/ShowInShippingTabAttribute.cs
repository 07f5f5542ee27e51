/*
 * Marks a property for the shipping tab; applying it sets the flag to true, though it can be set
 * otherwise.
 */
using System;

namespace Miravia.Application {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ShowInShippingTabAttribute : Attribute {
        public bool ShowInShippingTab { get; set; }

        public ShowInShippingTabAttribute() {
            ShowInShippingTab = true;
        }

    }


}
