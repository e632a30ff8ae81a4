/*
 * Adds the index nIndexCbDataSource, 0 by default, to the base layout.
 */
namespace AlraLio.Serialization
{
    [System.Serializable]
    public class TFormPositioningSer : TLayoutFormSer
    {

        public int nIndexCbDataSource;


        public TFormPositioningSer()
            : base()
        {
            nIndexCbDataSource = 0;
        }
    }
}
