/*
 * Carries what the gases panel shows for one dive: tank rows, SAC choices, notes and programmed
 * gases.
 */
using System.Collections.Generic;

namespace Assets.Scripts.UI.GUI.CommonUI.Details.Gases
{
    public class GasesPanelModel
    {
        public TankModel[] Tanks;
        public SacModel[] SacModels;
        public string GasNotes;
        public List<string> OcGases;
        public List<string> CcGases;
    }
}
