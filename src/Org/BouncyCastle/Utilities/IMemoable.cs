using Org.BouncyCastle.Crypto;

namespace Org.BouncyCastle.Utilities
{
    /**
     * Basic interface for memoable objects allowing digest states to be used with various algorithms like HMac.
     * <p>
     * Note: copy() should perform a deep copy of the IMemoable.
     * </p>
     */
    public interface IMemoable
    {
        /**
         * Produce a copy of this object with its configuration and in its current state.
         * <p>
         * The returned object may be used simply to store the state, or may be used as a similar object
         * starting from the copied state
         * </p>
         *
         * @return a copy of the current state
         */
        IMemoable Copy();

        /** 
         * Restore a copied object state into this object.
         * <p>
         * Implementations of this method <b>should</b> try to avoid or minimise memory allocation to perform the reset.
         * </p>
         * @param other an object originally {@link #copy() copied} from an object of the same type as this instance.
         */
        void Reset(IMemoable other);
    }
}
