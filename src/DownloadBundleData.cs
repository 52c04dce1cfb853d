/// <summary>
/// Holds a bundle name, a URL and an integer byte count.
/// </summary>
public class DownloadBundleData
{
    public string bundleName;
    public string url;
    public int bundlebytes;
}
