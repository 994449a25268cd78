// Stand-in for StringOperationUtil's OptimizedStringOperation: `OptimizedStringOperation.i + a + b`
// appends into one reused StringBuilder and converts to the joined string.
using System;
using System.Text;

namespace StringOperationUtil
{
    public class OptimizedStringOperation
    {
        [ThreadStatic] static OptimizedStringOperation instance;

        readonly StringBuilder sb = new StringBuilder(64);

        // The shared builder, emptied.
        public static OptimizedStringOperation i
        {
            get
            {
                if (instance == null) instance = new OptimizedStringOperation();
                instance.sb.Clear();
                return instance;
            }
        }

        public static OptimizedStringOperation operator +(OptimizedStringOperation str, string text)
        {
            str.sb.Append(text);
            return str;
        }

        public static implicit operator string(OptimizedStringOperation str) => str.sb.ToString();

        public override string ToString() => sb.ToString();
    }
}
