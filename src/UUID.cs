/// <summary>
/// Makes device ids.
/// </summary>
public static class UUID
{
    // 36 characters, e.g. "3f2504e0-4f89-11d3-9a0c-0305e82c3301".
    public static string M_Create_UUID()
    {
        return System.Guid.NewGuid().ToString();
    }
}
