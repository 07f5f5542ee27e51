/*
 * Defines two named content code strings, stored as static fields that can be reassigned.
 */
namespace Miravia.Application {
    public static class ContentCodes {
        public static string Resources = "resources";
        public static string PrivacyPolicy = "privacy-policy";
    }
}
