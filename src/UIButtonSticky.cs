/// <summary>
/// A list item's button (task "go" and "done"); a disabled one takes no click.
/// </summary>
public class UIButtonSticky : UIButton
{
}
