/// <summary>
/// Holds five public string fields as a plain record, with no behavior or validation.
/// </summary>
public class Data
{
    public string id;
    public string state;
    public string timeInterval;
    public string totalClickTime;
    public string act;
}
