/// <summary>
/// Holds one static int, showAd, that lives for the whole run.
/// </summary>
public class ApplicationModel1
{
    public static int showAd;
}
