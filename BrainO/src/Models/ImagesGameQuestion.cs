using System.Collections.Generic;

namespace BrainO.Models
{
    /// <summary>
    /// One "Who is it?" question: the thing asked for and its four pictures.
    /// </summary>
    public class ImagesGameQuestion
    {
        public string Text { get; set; }

        public List<ImagesGameAnswer> Answers { get; set; }
    }

    public class ImagesGameAnswer
    {
        public string Name { get; set; }

        public string ImageUrl { get; set; }

        public bool IsCorrectAnswer { get; set; }
    }
}
