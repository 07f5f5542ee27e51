/*
 * Exposes the Environment app setting, read once when the class is first used.
 */
using System;
using System.Configuration;

namespace Miravia.Application {
    public static class GeneralConfiguration {
        public static readonly string Environment = ConfigurationManager.AppSettings[nameof(Environment)];
    }
}
