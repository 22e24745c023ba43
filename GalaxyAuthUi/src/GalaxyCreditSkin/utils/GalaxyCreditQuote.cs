namespace GalaxyCreditSkin.utils
{
    /// <summary>
    /// The GalaxyCreditQuote class holds the cost, the credit and the special price flag of a galaxy credit quote.
    /// </summary>
    public class GalaxyCreditQuote
    {


        /// <summary>
        /// Until set, Cost and Credit read as 0 and SpecialPrice as false.
        /// </summary>
        private decimal _Cost;
        private decimal _Credit;
        private bool _SpecialPrice;

        public GalaxyCreditQuote() { }



        public decimal Cost
        {
            get
            {
                return _Cost;
            }

            // Any decimal is stored as given, including zero or negative values.
            set
            {
                _Cost = value;
            }
        }

        public decimal Credit
        {
            get
            {
                return _Credit;
            }

            set
            {
                _Credit = value;
            }
        }

        public bool SpecialPrice
        {
            get
            {
                return _SpecialPrice;
            }

            set
            {
                _SpecialPrice = value;
            }
        }
    }
}
