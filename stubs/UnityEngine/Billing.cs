// Stands in for the app store's billing service (in-app purchases of the paid episodes): no network and no
// canned answers. The store answers "unpaid" (a purchase does not complete, a restore finds nothing) until a
// test's own call sets Paid; a purchase made while Paid is remembered as owned, and Restore lists those.
using System.Collections.Generic;
using System.Linq;

namespace Billing
{
    public static class Store
    {
        private static readonly HashSet<string> _ownedProducts = new HashSet<string>();

        // False by default; only a test sets it true (nothing in the game or the host does).
        public static bool Paid;

        // True, and the product remembered as owned, only when the payment goes through (Paid).
        public static bool Purchase(string aProductId)
        {
            if (!Paid || string.IsNullOrEmpty(aProductId))
            {
                return false;
            }
            _ownedProducts.Add(aProductId);
            return true;
        }

        // The products owned: empty when nothing was bought.
        public static string[] Restore()
        {
            return _ownedProducts.OrderBy(p => p).ToArray();
        }

        // For tests: back to unpaid, nothing owned.
        public static void Reset()
        {
            Paid = false;
            _ownedProducts.Clear();
        }
    }
}
