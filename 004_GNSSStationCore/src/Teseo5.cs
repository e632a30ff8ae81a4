/*
 * Specializes ST_Product for one device kind by reporting TESEO5 as its product identifier.
 */
using Tools;
using static GNSSStationCore.ST_Product;

namespace GNSSStationCore
{
    public class Teseo5 : ST_Product
    {

        public override product GetProductID()
        {
            return product.TESEO5;
        }
        /// <summary>
        /// Both arguments pass unchanged to the base constructor.
        /// </summary>
        public Teseo5(string Devicename, TeseoInfo Teseoinfo) : base(Devicename, Teseoinfo)
        {
          
        }

    }
}
