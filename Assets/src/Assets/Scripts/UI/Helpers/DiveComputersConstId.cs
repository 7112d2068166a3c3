/*
 * Holds model display-name constants for dive computers, with "--" for an unknown model and a
 * generic device name, plus a second class giving two models their model numbers as ASCII digit
 * strings. Being const, these values are copied into any assembly that references them at compile
 * time.
 */
namespace Assets.Scripts.UI.Helpers
{
    public class DiveComputersConstId
    {
        public const string Unknown = "--";
        public const string Predator = "Predator";
        public const string Petrel = "Petrel";
        public const string Petrel2 = "Petrel 2";
        public const string Petrel3 = "Petrel 3";
        public const string Perdix = "Perdix";
        public const string PerdixAi = "Perdix AI";
        public const string Perdix2 = "Perdix 2";
        public const string Nerd = "NERD";
        public const string Nerd2 = "NERD 2";
        public const string Teric = "Teric";
        public const string Tern = "Tern";
        public const string TernTx = "Tern Tx";
        public const string Peregrine = "Peregrine";
        public const string PeregrineTx = "Peregrine Tx";
        public const string Pursuit = "Pursuit";
        public const string GF = "GF";
        public const string TordefenDevice = "Tordefen Device";
    }

    /// <summary>
    /// Model numbers are kept as digit strings rather than integers.
    /// </summary>
    public class DiveComputerModelNumberAscii
    {
        public const string Tern = "15301";
        public const string TernTx = "15302";
    }
}
