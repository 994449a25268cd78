/*
 * Same shape as the Apple counterpart: Data passes its own Base64 blob, a shorter table and a
 * different key to the same static helper, guarded by IsPopulated.
 */
namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        private static byte[] data = System.Convert.FromBase64String("ZLxoBtglDhLMuYRt2O7L1kz2hsw7Bd6oCecxajz/Cr6sL0/0+ks8Yx6sLwweIygnBKhmqNkjLy8vKy4tbB4rXKydN//DKzw9MBsDcnQ26ISsLyEuHqwvJCysLy8ui4zLzc7qY+wzcPSTA7qjUuLBW6qtxEfMJmDhpav61qQ/S33wfw1mcK+VFwNMY9tF6Im7AGx1T42xA3yInb2/KsJqJ5foHxyybUQeagw7euARW6BtjtlEZgILWocw27lCaLz7i/aeX97qwpUxjqotIoirTBci+fEeKTc8waWvtXjRfKk5BhhC+UD6qI4pka3NQQ4CMzdj1xYcC89gUocjgvvWVBR9/O3vzedX0PGpUyCFEWs5BA7077KHbYAOPv+yX3lxrSwtLy4v");
        /// <summary>
        /// Passed unchanged with data and key; Data itself reads no entry of it.
        /// </summary>
        private static int[] order = new int[] { 12,10,12,7,10,6,11,12,10,13,13,11,12,13,14 };
        private static int key = 46;

        public static readonly bool IsPopulated = true;

        public static byte[] Data() {
        	if (IsPopulated == false)
        		return null;
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
