/*
 * Specializes ST_Product for one device kind by reporting TESEO3_LIV as its product identifier.
 */
using Tools;
using static GNSSStationCore.ST_Product;

namespace GNSSStationCore
{
    public class Teseo3_LIV: ST_Product
    {

        public override product GetProductID()
        {
            return product.TESEO3_LIV;
        }

        /// <summary>
        /// Both arguments pass unchanged to the base constructor.
        /// </summary>
        public Teseo3_LIV(string Devicename, TeseoInfo Teseoinfo) : base(Devicename, Teseoinfo)
        {
          

        }
    }
}
