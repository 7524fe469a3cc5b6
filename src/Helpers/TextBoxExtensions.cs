/*
 * Gives a TextBox a placeholder hint. The first set of PlaceholderText adds one grey
 * PlaceholderLabel child, and later gets and sets find that label again by its private type. The
 * label is visible only while the box holds no text, and a get before any set returns "".
 */
namespace AviatorAutoBet
{
    /// <summary>
    /// TextBox.PlaceholderText, which net48 lacks: the hint is a grey Label inside the box, shown
    /// while the box is empty.
    /// </summary>
    public static class TextBoxExtensions
    {
        extension(TextBox box)
        {
            public string PlaceholderText
            {
                get => box.Controls.OfType<PlaceholderLabel>().FirstOrDefault()?.Text ?? "";
                set
                {
                    var label = box.Controls.OfType<PlaceholderLabel>().FirstOrDefault();
                    // Handlers are attached only when the label is created, so setting the hint
                    // again changes its text without adding more handlers.
                    if (label == null)
                    {
                        label = new PlaceholderLabel { ForeColor = SystemColors.GrayText, BackColor = Color.Transparent, AutoSize = true, Location = new Point(1, 1) };
                        label.MouseDown += (s, e) => box.Focus();
                        box.TextChanged += (s, e) => label.Visible = box.TextLength == 0;
                        box.Controls.Add(label);
                    }
                    label.Text = value;
                    label.Visible = box.TextLength == 0;
                }
            }
        }

        private class PlaceholderLabel : Label
        {
        }
    }
}
