/*
 * Names the states the background generator thread polls: draw, pause, quit.
 */
namespace RNG {
    public enum RngState {
        RNG_GET_NUMBER,
        RNG_PAUSE,
        /// <summary>
        /// Ends the background loop; a later InitRandom starts a new thread.
        /// </summary>
        RNG_QUIT
    }
}
