namespace fenvovia
{
    /// <summary>
    /// What is shared to other apps.
    /// </summary>
    public class ShareContent
    {
        public string content;
        public string title;
        public string imageUrl;
        public string linkUrl;
        public string quote;
        public string referenceTxt;
    }
}
