// Which publishing channel this build is: the Google Play (overseas) one, whose code paths need no
// Android-only Java SDK of the China channels.
public static class GoogleSymble
{
    public static bool isGoogle = true;
}
