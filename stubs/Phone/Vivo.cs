// Stand-in of the vivo store's Java classes: com.garrara.scjsdld1.vivo.a (the channel check) and edu.vivo.Comm
// (payment). This phone grants nothing free and makes no payment.
using UnityEngine;

namespace Phone.com.garrara.scjsdld1.vivo
{
    [JavaClass(Name)]
    public static class a
    {
        public const string Name = "com.garrara.scjsdld1.vivo.a";

        /// <summary>
        /// The channel check. 0 and 3 make the game grant the free diamonds without a video (BuyCoinView) and leave a
        /// won stage without one (WinView); 0 also hides the double-reward video. 1 grants nothing free.
        /// </summary>
        public static int b()
        {
            Device.Called(Name, "b");
            return 1;
        }
    }
}

namespace Phone.edu.vivo
{
    [JavaClass(Name)]
    public static class Comm
    {
        public const string Name = "edu.vivo.Comm";

        /// <summary>Asks to pay priceFen (hundredths of a yuan) for a product; no payment is made, so method(objectName) gets "payfail".</summary>
        public static void payWithSuc(string product, int priceFen, string description, string objectName, string method)
        {
            Device.Called(Name, "payWithSuc", product, priceFen, description, objectName, method);
            Device.SendBack(objectName, method, "payfail");
        }
    }
}
