/*
 * Carries a content item's name, code, content and image as plain strings.
 */
namespace Miravia.Application {
    public class ContentDto {
        public string Name { get; set; }
        public string Code { get; set; }
        public string Content { get; set; }
        public string Image { get; set; }
    }
}
