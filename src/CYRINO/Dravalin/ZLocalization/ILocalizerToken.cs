namespace CYRINO.Dravalin.ZLocalization
{
    // A piece of localised text (a noun with a count, a name with a gender) that a template fills in.
    public interface ILocalizerToken
    {
        string Text { get; }
    }
}
