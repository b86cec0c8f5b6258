/*
 * Plain data classes for the book catalog: a Category groups SubCategory books for lists and
 * menus, and a Books record ties a SubCategoryId to its chapters, each with a title and body text.
 */
using System.Collections.Generic;

namespace BookStoreUpdate
{
    public class Category
    {
        public string Name { get; set; }
        /// <summary>
        /// Starts as an empty list, so a Category built in code without this property still has a
        /// usable list.
        /// </summary>
        public List<SubCategory> SubCategory { get; set; } = new List<SubCategory>();
    }

    public class SubCategory
    {
        public string SubCategoryId { get; set; }
        public string Name { get; set; }
        public string Author { get; set; }
        public string DefaultChapterId { get; set; }
        public string ChapterTitle { get; set; }
        public string fileName { get; set; }
    }

    public class Books
    {
        public string SubCategoryId { get; set; }
        public List<Chapters> lstChapters { get; set; }
    }

    public class Chapters
    {
        public string ChapterId { get; set; }
        public string ChapterTitle { get; set; }
        public string Body { get; set; }
    }
}
