/*
 * Pairs each of a dive log's four tanks' start and end pressure nodes from DiveLogDetails with
 * that tank's AI name, on flag and serial number from DiveLogHeader. The assembler builds the four
 * objects first and then calls SetAIData on each, so the list index is the tank number minus one.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using System.Collections.Generic;

namespace Assets.Scripts.DiveLog.DataModel.Tank
{
    public class TankDecorator
    {
        public XMLNode StartPressure { get; private set; }
        public XMLNode EndPressure { get; private set; }
        /// <summary>
        /// AI fields start as empty strings and false and change only through SetAIData; the
        /// pressure nodes are fixed by the constructor.
        /// </summary>
        public string AIName { get; private set; } = "";
        public bool AIOn { get; private set; }
        public string AISerialNumber { get; private set; } = "";

        public TankDecorator(XMLNode startPressure, XMLNode endPressure)
        {
            StartPressure = startPressure;
            EndPressure = endPressure;
        }

        /// <summary>
        /// Sets all three values together; passing null replaces the empty defaults with null.
        /// </summary>
        public void SetAIData(string aiName, bool aiOn, string aiSerialNumber)
        {
            AIName = aiName;
            AIOn = aiOn;
            AISerialNumber = aiSerialNumber;
        }
    }

    public static class TankDecoratorAssembler
    {
        public static List<TankDecorator> AssembleTanks(DiveLog diveLog)
        {
            // Order matters: index 0 holds tank 1, and the SetAIData calls below rely on the same
            // indexes.
            List<TankDecorator> tanks = new List<TankDecorator>()
            {
                new TankDecorator(diveLog.DiveLogDetails.Tank1PressureStart,diveLog.DiveLogDetails.Tank1PressureEnd),
                new TankDecorator(diveLog.DiveLogDetails.Tank2PressureStart,diveLog.DiveLogDetails.Tank2PressureEnd),
                new TankDecorator(diveLog.DiveLogDetails.Tank3PressureStart,diveLog.DiveLogDetails.Tank3PressureEnd),
                new TankDecorator(diveLog.DiveLogDetails.Tank4PressureStart,diveLog.DiveLogDetails.Tank4PressureEnd)
            };

            tanks[0].SetAIData(diveLog.DiveLogHeader.AI_T1_Name, diveLog.DiveLogHeader.AI_T1_On, diveLog.DiveLogHeader.AI_T1_SerialNumber);
            tanks[1].SetAIData(diveLog.DiveLogHeader.AI_T2_Name, diveLog.DiveLogHeader.AI_T2_On, diveLog.DiveLogHeader.AI_T2_SerialNumber);
            tanks[2].SetAIData(diveLog.DiveLogHeader.AI_T3_Name, diveLog.DiveLogHeader.AI_T3_On, diveLog.DiveLogHeader.AI_T3_SerialNumber);
            tanks[3].SetAIData(diveLog.DiveLogHeader.AI_T4_Name, diveLog.DiveLogHeader.AI_T4_On, diveLog.DiveLogHeader.AI_T4_SerialNumber);

            return tanks;
        }
    }
}
