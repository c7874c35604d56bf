using System;

namespace RNG {
	/// <summary>
	/// The state table and index are static, so every instance shares one sequence.
	/// </summary>
	class MersenneTwister {
		private const string CLASS_NAME = "MersenneTwister";
		private static ulong[] _mt = new ulong[N];
		/// <summary>
		/// Any _mti of N or more forces a refill. UNINITIALIZED also makes the next draw seed from
		/// the clock first.
		/// </summary>
		private static int _mti = UNINITIALIZED;
		private static ulong[] mag01 = { 0, MATRIX_A };
		
		private const int N = 624;
		private const int M = 397;
		
		/* constant vector a */
		private const ulong MATRIX_A = 0x9908b0df;
		/* most significant w-r bits */
		private const ulong UPPER_MASK = 0x80000000;
		/* least significant r bits */
		private const ulong LOWER_MASK = 0x7fffffff;

		/// <summary>
		/// ulong is 64 bits here, so this 32-bit mask is applied after each product to keep every
		/// word within 32 bits.
		/// </summary>
		private const ulong ULONG_MAX = uint.MaxValue;

		private const int UNINITIALIZED = int.MaxValue;
		
		private object threadSafeLock;
		
		public MersenneTwister() {
			threadSafeLock = new object();
		}

		/* initializes mt[N] with a seed */
		private void init_genrand(ulong uSeed) {
			lock (threadSafeLock) {
				_mt[0] = uSeed & ULONG_MAX;
				
				for( _mti = 1; _mti < N; _mti++) {
					if (_mti < 0) {
						ulong testvalue = (ulong)Math.Abs(_mti);						
						_mt[_mti] = 1812433253 * (_mt[_mti-1] ^ (_mt[_mti-1] >> 30)) - testvalue;
					} else {
						_mt[_mti] = 1812433253 * (_mt[_mti-1] ^ (_mt[_mti-1] >> 30)) + (ulong)_mti;
					}
					
					/* See Knuth TAOCP Vol2. 3rd Ed. P.106 for multiplier. */
					/* In the previous versions, MSBs of the seed affect   */
					/* only MSBs of the array mt[].                        */
					_mt[_mti] &= ULONG_MAX;
					/* for >32 bit machines */
				}
			}
		}

		/* initialize by an array with array-length */
		/* init_key is the array for initializing keys */
		/* key_length is its length */
		private void init_by_array(ulong[] init_key, int key_length) {
			lock (threadSafeLock) {
				int i, j, k;
				init_genrand(RNG.Random.clock_since70());
				i = 1;
				j = 0;
				k = (N > key_length ? N : key_length);
				
				for(; k  != 0; k--) {
					/* non linear */
					_mt[i] = (_mt[i] ^ ((_mt[i-1] ^ (_mt[i-1] >> 30)) * 1664525)) + init_key[j] + (ulong)j;
					_mt[i] &= ULONG_MAX;
					i++;
					j++;
					
					if(i >= N) {
						_mt[0] = _mt[N - 1];
						i = 1;
					}
					if(j >= key_length) {
						j = 0;
					}
				}
				
				for(k = N - 1; k != 0; k--) {
					_mt[i] = (_mt[i] ^ ((_mt[i-1] ^ (_mt[i-1] >> 30)) * 1566083941)) - (ulong)i;
					_mt[i] &= ULONG_MAX;
					i++;
					
					if( i >= N ) {
						_mt[0] = _mt[N-1];
						i = 1;
					}
				}
				
				_mt[0] = 0x80000000;
			}
		}


		/* generates a random number on [0,0xffffffff]-interval */
		private ulong genrand_int32() {
			lock (threadSafeLock) {		
				ulong y;
				int kk;
				
								
				// The table is regenerated once every N draws. Between refills each call only
				// tempers one stored word.
				if( _mti >= N) { /* generate N words at one time */
					if(_mti == UNINITIALIZED) {
						init_genrand(RNG.Random.clock_since70());
					}
					
					for(kk = 0; kk < N-M; kk++) {
						y = ((_mt[kk]&UPPER_MASK) | (_mt[kk+1]&LOWER_MASK));
						// mag01[y & 0x1] adds MATRIX_A only when the low bit of y is set.
						_mt[kk] = _mt[kk+M] ^ (y >> 1) ^ mag01[y & 0x1];
					}
					
					// Past N-M the partner index kk+M would run off the end, so kk+(M-N) wraps it
					// back to the start of the table.
					for(; kk < N-1; kk++) {
						y = ((_mt[kk]&UPPER_MASK) | (_mt[kk+1]&LOWER_MASK));
						_mt[kk] = _mt[kk+(M-N)] ^ (y >> 1) ^ mag01[y & 0x1];
					}
					
					// The last word pairs with _mt[0] to close the ring.
					y = ((_mt[N-1]&UPPER_MASK) | (_mt[0]&LOWER_MASK));
					_mt[N-1] = _mt[M-1] ^ (y >> 1) ^ mag01[y & 0x1];
					
					_mti = 0;
				}
				
				y = _mt[_mti++];
				
				/* Tempering */
				y ^= (y >> 11);
				y ^= (y << 7) & 0x9d2c5680;
				y ^= (y << 15) & 0xefc60000;
				y ^= (y >> 18);
				
				return y;
			}
		}


		/* generates a random number on [0,0x7fffffff]-interval */
		private long genrand_int31() {
			// Dropping the low bit gives 0 to 2147483647.
			return ((long)genrand_int32()) >> 1;
		}

		/* generates a random number on [0,1]-real-interval */
		private double genrand_real1() {
			/* divided by 2^32-1 */ 
			return genrand_int32()*(1.0/ULONG_MAX);
		}

		/* generates a random number on [0,1)-real-interval */
		private double genrand_real2() {
		    return genrand_int32() * (1.0/(ULONG_MAX+1.0));
		}

		/* generates a random number on (0,1)-real-interval */
		private double genrand_real3() {
		    return ((genrand_int32() + 0.5)*(1.0/(ULONG_MAX+1.0)));
		}

		/* generates a random number on [0,1) with 53-bit resolution*/
		private double genrand_res53() { 
		    ulong a = genrand_int32()>>5;
		    ulong b = genrand_int32()>>6;
		    // a keeps 27 bits and b keeps 26, so a*2^26+b is a 53-bit integer, which is then
		    // scaled by 2^-53.
		    return(a*67108864.0+b)*(1.0/9007199254740992.0); 
		}
		
		/// <summary>
		/// Sets the seed for the random number generator.
		/// </summary>
		/// <param name="uNewSeed">New uNewSeed.</param>
		public void SetSeed(ulong uNewSeed) {
            init_genrand(uNewSeed);
		}
		
		/// <summary>
		/// Generates a ulong random number
		/// </summary>
		/// <returns>
		/// Unsigned long 0 to 4294967295.
		/// </returns>
		public ulong Random() {
			return genrand_int32();
		}
		
		/// <summary>
		/// Generates a random number between 0 and the number provided.
		/// </summary>
		/// <param name="iTo">The maxium intger to generate.</param>
		/// <returns>An integer value in the range 0 to user provided maximum.</returns>
		public int Random(int iTo) {
			return this.Random(0, iTo);
		}
		
		/// <summary>
		/// Generates a random number between the provided range.
		/// </summary>
		/// <param name="iFrom">The minimum integer to generate.</param>
		/// <param name="iTo">The maximum integer to generate.</param>
		/// <returns>An integer value between the user provided miminum and maximum.</returns>
		public int Random(int iFrom, int iTo) {
			ulong numsToGen;  //intended to hold the requested range
		    ulong groups;  //intended to hold the generator's range in groups of numsToGen

		    if(iFrom > iTo) {
		    	int temp = iFrom;
		    	iFrom = iTo;
		    	iTo = temp;
		    }
		    
		    // After the swap iFrom <= iTo, so numsToGen is at least 1.
		    numsToGen = (ulong)(iTo - iFrom + 1);
		    groups = ULONG_MAX / numsToGen;  //the division is integer division
		                                //and rounds DOWN.  
		    ulong randomValue;
		    
		    while(true) {
			    randomValue = genrand_int32();
			    
			    // Rejection keeps every residue equally likely. For 0..9, numsToGen is 10, groups
			    // is 429496729 and the limit is 4294967289, so the six values above it are
			    // redrawn.
			    if (randomValue <= (groups * numsToGen - 1)) {
			    	break;
			    }
			}
		    
			return iFrom + (int)(randomValue % numsToGen);
		}
	}
}
