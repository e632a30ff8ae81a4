/*
 * Specializes ST_Product for one device kind by reporting TESEO2_STA8088 as its product
 * identifier.
 */
using Tools;
using static GNSSStationCore.ST_Product;

namespace GNSSStationCore
{
    public class Teseo2: ST_Product
    {

        public override product GetProductID()
        {
            return product.TESEO2_STA8088;
        }

        /// <summary>
        /// Both arguments pass unchanged to the base constructor.
        /// </summary>
        public Teseo2(string Devicename, TeseoInfo Teseoinfo):base(Devicename, Teseoinfo)
        {
           
        }


    }
}
