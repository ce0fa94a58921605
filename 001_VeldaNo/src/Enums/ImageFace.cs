namespace VeldaNo.Enums
{
    /// <summary>
    /// Numbering starts at 1, so default(ImageFace) is 0 and names no member.
    /// </summary>
    public enum ImageFace
    {
        FrontFace = 1,
        BackFace = 2
    }
}
