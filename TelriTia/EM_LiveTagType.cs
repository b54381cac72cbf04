namespace TelriTia
{
    /// <summary>
    /// The kinds of a game page's tag: type 2 is a tag with sub-tags.
    /// </summary>
    public enum EM_LiveTagType
    {
        L_TAG_TYPE_1 = 1,
        L_TAG_TYPE_2 = 2,
    }
}
