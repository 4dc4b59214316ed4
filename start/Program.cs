using System;

// The start: does Unity's part and no more (see README).
public static class Program
{
	public static int Main(string[] args)
	{
		Console.WriteLine("start: not yet wired");
		return 0;
	}
}
