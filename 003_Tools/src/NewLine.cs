/*
 * Delegate type for events that hand one text line to handlers.
 */
namespace Tools
{
    public delegate void NewLine(object sender, NewLineEventArgs e);
}
