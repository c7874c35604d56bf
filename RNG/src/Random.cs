using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace RNG {
    /// <summary>
    /// Contains the random number generator. 
    /// </summary>
    public class Random {
		private const string CLASS_NAME = "Random";
		private const int GET_UNIQUE = 0;
		private const int GET_NON_UNIQUE = 1;
        private static MersenneTwister _mersenneTwister = new MersenneTwister();
        private static RngState _rngState = RngState.RNG_GET_NUMBER;
        private static int _setSeed = 0;
        private static Random _random = null;
        private Thread _randomThread;

        private Random() { }

        /// <summary>
        /// Creates an instance of the random number generator.
        /// </summary>
        public static void CreateRandom() {
            // Only the first call creates and seeds the instance. The static Get methods return 0
            // until then.
            if (_random == null) {
                _random = new Random();
                _random.InitRandom(0);
            }
        }

        /// <summary>
        /// Makes sure that the thread exits cleanly.
        /// </summary>
        public static void ExitRandom() {
			Random._rngState =RngState.RNG_QUIT;
        }

        /// <summary>
        /// Draws and discards one value every 10 ms while not paused, so the values a caller gets
        /// depend on timing as well as on the seed.
        /// </summary>
        private static void RandomThreadHandler() {
            while (_rngState != RngState.RNG_QUIT) {
                if (_rngState == RngState.RNG_GET_NUMBER) {
                    _mersenneTwister.Random();
                }

                if (_rngState == RngState.RNG_QUIT) { 
                    break; 
                }

                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The random number generator should be seeded by a user 
        /// provided integer that is sent to the random number 
        /// generator when it starts. This allows the presentation 
        /// developer to determine if they have the same ordering of 
        /// random information each time they run a presentation. 
        /// </summary>
        /// <param name="seed">Provides the seed.</param>
        public void InitRandom(int seed) {
            // While paused, the background thread skips its draw during reseeding.
            _rngState = RngState.RNG_PAUSE;
			_setSeed = seed;
            // The seed is the clock in milliseconds plus |seed|. int.MinValue makes Math.Abs throw
            // OverflowException.
            _mersenneTwister.SetSeed(Random.clock_since70() + (ulong)(Math.Abs(_setSeed)));
            _rngState = RngState.RNG_GET_NUMBER;

            // A thread is started only if none is running, so repeated calls do not stack threads.
            if (_randomThread == null || _randomThread.IsAlive == false) {
                _randomThread = new Thread(RandomThreadHandler);
                _randomThread.Start();                
            }
        }

		private bool CheckExceptions(int iValue, int[] iExceptionList, int iCount) {
			// Only the first iCount entries are checked, and never past the array's length.
			for (var i = 0; i < iCount && i < iExceptionList.Length; i++) {
				if(iExceptionList[i] ==  iValue) {
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Seeds the random number generator with current clock status.
		/// </summary>
        public void RandomSeed() {
            _rngState = RngState.RNG_PAUSE;
            _mersenneTwister.SetSeed(Random.clock_since70() + (ulong)(Math.Abs(_setSeed)));
            _rngState = RngState.RNG_GET_NUMBER;
        }
        
        public int GetNumbers(int iCommand, int iFrom, int iTo, int iRequestCount, int[] iOutNumbers, 
            int[] iExceptionList = null, int iExceptionCount = 0) {
			string sSrcFuncName = CLASS_NAME + ".GetNumbers()";

			if (iExceptionList == null) {
				iExceptionCount = 0;
			}
			// Range size minus exceptions, and for unique draws minus the request too. For 1..10
			// with 2 exceptions, 8 unique values leave 0 and pass, while 9 throw. Non-unique draws
			// need one value left. The count assumes the listed exceptions are distinct and inside
			// the range.
			int MaxPossibleN = (iTo - iFrom + 1) - iExceptionCount;
			if(iCommand == GET_UNIQUE) {
				MaxPossibleN -= iRequestCount;
			}
			if (MaxPossibleN < (iCommand == GET_UNIQUE ? 0 : 1)) {
				throw new Exception(string.Format(
				    "Error in {0}: Available Numbers = {1} (iFrom: {2} iTo: {3} iRequestedCount: {4} iExceptionCount: {5}",
                    sSrcFuncName, MaxPossibleN, iFrom, iTo, iRequestCount, iExceptionCount));
			}
			
			// Allocation memory for the aray of used numbers.
			int[] iExceptionArray = null;
			// iUsedCount is how many leading entries of iExceptionArray are live. Unique draws
			// append here so later draws avoid them.
			int iUsedCount = iExceptionCount;

			if(iCommand == GET_UNIQUE) {
				// The array is sized for the caller's exceptions plus every unique result.
				iExceptionCount += iRequestCount;
			}
			
			if (iExceptionCount > 0) {
				iExceptionArray = new int[iExceptionCount];
				if (iExceptionArray == null) {
					throw new Exception(string.Format(
					    "Error in {0}: Unable to allocate used number list (iExceptionCount: {1}).", 
				        sSrcFuncName, iExceptionCount));
				}
				
				// Copy previous exceptions over to our new list of exceptions
				for(var z = 0; z < iUsedCount; z++) {
					iExceptionArray[z] = iExceptionList[z];
				}
			}
			
			// request new random numbers
			int iFound = 0;
			int iNumber = 0;
			while (iFound < iRequestCount) {
				iNumber = _mersenneTwister.Random(iFrom, iTo);
				
				// Redraw until the value is not excluded. In non-unique mode only the caller's
				// list is avoided.
				while (iUsedCount > 0 && CheckExceptions(iNumber, iExceptionArray, iUsedCount)) {
					iNumber = _mersenneTwister.Random(iFrom, iTo);
				}
				
				// add our new exception to the list and add the number to the result.
				if (iCommand == GET_UNIQUE) {
					iExceptionArray[iUsedCount++] = iNumber;					
				}
				
				// iOutNumbers must hold at least iRequestCount entries.
				iOutNumbers[iFound++] = iNumber;
			}

			if (iFound == 0) {
				throw new Exception(string.Format(
				    "Error in {0}:  Generated Numbers = 0 (iFrom: {1}  iTo: {2}  iRequestCount: {3}  iExceptionCount: {4})",
			        sSrcFuncName, iFrom, iTo, iRequestCount, iExceptionCount));
			}

			return (iFound);

		}
		
		/// <summary>
		/// Returns the whole range iFrom..iTo in random order, each value exactly once. iOutNumbers
		/// must hold iTo - iFrom + 1 entries.
		/// </summary>
		public int GetNumbers(int iFrom, int iTo, int[] iOutNumbers) {
			string sSrcFuncName = CLASS_NAME + ".GetNumbers(int iFrom, int iTo, int[] iOutNumbers)";
			int MaxPossibleN = (iTo - iFrom) + 1;
			int iNeedCount = (iTo - iFrom) + 1;
			if (MaxPossibleN < 0) {
				throw new Exception(string.Format(
				    "Error in {0}: Available Numbers = {1} (iFrom: {2} iTo: {3} iRequestedCount: {4}",
                    sSrcFuncName, MaxPossibleN, iFrom, iTo, iNeedCount));
			}
			
			// request new random numbers
			List<int> remaining = new List<int>();
			
			for (int i = iFrom; i <= iTo; i++) {
				remaining.Add(i);
			}
			
			int iFound = 0;
			int place = 0;
			while (iFound < iNeedCount) {
				// Draw a 1-based position in the shrinking list, then make it 0-based.
				place = _mersenneTwister.Random(1, remaining.Count());
				place -= 1;

				iOutNumbers[iFound++] = remaining[place];
				remaining.RemoveAt(place);
			}

			if (iFound == 0) {
				throw new Exception(string.Format(
				    "Error in {0}:  Generated Numbers = 0 (iFrom: {1}  iTo: {2}  iRequestCount: {3})",
			        sSrcFuncName, iFrom, iTo, iNeedCount));
			}

			return (iFound);

		}

		public static int GetUniqueRandomNumbers(int iMin, int iMax, int iQuantity, int[] iNumbers) {
			if(_random != null) {
				return _random.GetNumbers(GET_UNIQUE, iMin, iMax, iQuantity, iNumbers);
			}
			
			return 0;
		}
		
		public static int GetOrderedList(int iMin, int iMax, int[] iNumbers) {
			if(_random != null) {
				return _random.GetNumbers(iMin, iMax, iNumbers);
			}
			
			return 0;
		}
		
		public static int GetNonUniqueRandomNumbers(int iMin, int iMax, int iQuantity, int[] iNumbers) {
			if(_random != null) {
				return _random.GetNumbers(GET_NON_UNIQUE, iMin, iMax, iQuantity, iNumbers);
			}
			
			return 0;
		}
		
		public static int GetExceptionUniqueRandomNumbers(int iMin, int iMax, int iQuantity, int[] iOutNumbers, 
            int[] iExceptionList, int iExceptionCount) {
			if(_random != null) {
				return _random.GetNumbers(GET_UNIQUE, iMin, iMax, iQuantity, iOutNumbers, iExceptionList, 
                    iExceptionCount);
			}
			
			return 0;
		}
		
		public static int GetExceptionNonUniqueRandomNumbers(int iMin, int iMax, int iQuantity, int[] iOutNumbers, 
            int[] iExceptionList, int iExceptionCount) {
			if(_random != null) {
				return _random.GetNumbers(GET_NON_UNIQUE, iMin, iMax, iQuantity, iOutNumbers, iExceptionList,
                    iExceptionCount);
			}
			
			return 0;
		}

        public static ulong clock_since70() {
            // Ticks are 100 ns units, so dividing by 10000 gives milliseconds of local time.
            return (ulong)(DateTime.Now.Ticks/10000);
        }
    }
}
