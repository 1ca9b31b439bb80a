using System;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// The window layout kept between runs (the fold state of each group box under its name), in
    /// My Documents\Garnoria\Garnoria Prizm.layout.config.
    /// </summary>
    public class ApplicationLayout : ApplicationConfiguration
    {
        public ApplicationLayout()
            : base(string.Format("{0}\\Garnoria\\Garnoria Prizm.layout.config", Environment.GetFolderPath(Environment.SpecialFolder.Personal)))
        {
        }
    }
}
