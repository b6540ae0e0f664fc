// Placeholder entry point; the host helper replaces this file.
public static class Program
{
	public static void Main(string[] args)
	{
	}
}
