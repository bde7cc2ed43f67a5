// Stand-in for the game's MessageHud, for the places a message is shown on the screen.
public class MessageHud
{
    public enum MessageType
    {
        TopLeft = 1,
        Center = 2
    }
}
