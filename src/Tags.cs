/*
 * Container for custom tags
 */
public class Tags
{
    public const string Core = "Core";
    public const string Node = "Node";
}
