namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// The product a license grants. F smooths the camera tracking, D is the demo mode with the
    /// demo limits; N is any other product, which passes the tracking through unfiltered
    /// (MainForm.Threads.cs, DataThreadDelegate_Update).
    /// </summary>
    public enum ApplicationProductType
    {
        F,
        D,
        N
    }
}
