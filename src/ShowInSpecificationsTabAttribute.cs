/*
 * Marks a property for the specifications tab; applying it sets the flag to true, though it can be
 * set otherwise.
 */
using System;

namespace Miravia.Application {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ShowInSpecificationsTabAttribute : Attribute {
        public bool ShowInSpecificationsTab { get; set; }

        public ShowInSpecificationsTabAttribute() {
            ShowInSpecificationsTab = true;
        }

    }


}
