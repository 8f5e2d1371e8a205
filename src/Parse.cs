/// <summary>
/// Text from the saved data and the web service, read without throwing.
/// </summary>
public static class Parse
{
    // 0 for what is not a number.
    public static int str2int(string str)
    {
        int i = 0;
        int.TryParse(str, out i);
        return i;
    }

    // Reads what bool.ToString() writes; false for anything else.
    public static bool str2Bool(string str)
    {
        bool b = false;
        bool.TryParse(str, out b);
        return b;
    }
}
