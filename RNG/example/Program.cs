using System;

namespace RNG.Example {
	/// <summary>
	/// Prints draws from the library for the range and count given as "min max count": unique
	/// draws, draws with repeats, unique draws avoiding the first two values, and the range
	/// shuffled. Stops the library's thread before it ends.
	/// </summary>
	class Program {
		static int Main(string[] args) {
			if (args.Length != 3) {
				Console.WriteLine("usage: min max count");
				return 1;
			}

			int iMin = int.Parse(args[0]);
			int iMax = int.Parse(args[1]);
			int iCount = int.Parse(args[2]);
			int[] iNumbers = new int[iCount];
			Random.CreateRandom();
			try {
				Random.GetUniqueRandomNumbers(iMin, iMax, iCount, iNumbers);
				Print("unique", iNumbers);
				Random.GetNonUniqueRandomNumbers(iMin, iMax, iCount, iNumbers);
				Print("with repeats", iNumbers);
				int[] iExceptions = { iMin, iMin + 1 };
				Random.GetExceptionUniqueRandomNumbers(iMin, iMax, iCount, iNumbers, iExceptions, iExceptions.Length);
				Print("unique, not " + iMin + " or " + (iMin + 1), iNumbers);
				int[] iOrdered = new int[iMax - iMin + 1];
				Random.GetOrderedList(iMin, iMax, iOrdered);
				Print("shuffled", iOrdered);
				return 0;
			} catch (Exception e) {
				Console.WriteLine(e.Message);
				return 1;
			} finally {
				Random.ExitRandom();
			}
		}

		static void Print(string sLabel, int[] iNumbers) {
			Console.WriteLine(sLabel + ": " + string.Join(" ", iNumbers));
		}
	}
}
