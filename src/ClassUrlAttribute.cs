/*
 * Defines an attribute that attaches one URL string to a class, at most once per class.
 */
using System;

namespace Miravia.Application {
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ClassUrlAttribute : Attribute {
        public string ClassUrl { get; set; }

        public ClassUrlAttribute(string url) {
            ClassUrl = url;
        }

    }


}
