/*
 * Holds a blog post's fields as plain settable strings with no JSON attributes; PublishedDate
 * stays unparsed text.
 */
namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public class BlogPost
    {
        public string PublishedDate { get; set; }

        public string Content { get; set; }

        public string Title { get; set; }

        public string Link { get; set; }

        public string ImageUrl { get; set; }
    }
}
