/*
 * Marks a property for the temperature range tab; applying it sets the flag to true, though it can
 * be set otherwise.
 */
using System;

namespace Miravia.Application {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ShowInTemperatureRangeTabAttribute : Attribute {
        public bool ShowInTemperatureRangeTab { get; set; }

        public ShowInTemperatureRangeTabAttribute() {
            ShowInTemperatureRangeTab = true;
        }

    }


}
