namespace FENVEVIA.UI.Forms
{
    /// <summary>The program's own dialog helpers.</summary>
    public static class UIBox
    {
        /// <summary>Shows a prompt with a text field and returns the text typed, or "" on Cancel.</summary>
        public static string InputBox(string title, string prompt, string defaultText)
        {
            return Microsoft.VisualBasic.Interaction.InputBox(prompt, title, defaultText);
        }
    }
}
