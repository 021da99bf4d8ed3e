/*
 * Plain value struct holding one tuning control's name, proposed and active decimal values, reboot
 * need and enable flag.
 */
using PriraVan.FentaLio;

namespace PriraVan.FentaLio
{
    public struct TuningItemProposedResult
    {
        public string ControlName;
        public decimal ProposedResult;
        public decimal ProposedValue;
        public decimal Activie;
        public bool RequiresReboot;
       
        public bool Enable;
    }
}
