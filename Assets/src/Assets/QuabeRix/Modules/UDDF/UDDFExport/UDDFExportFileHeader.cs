/*
 * Supplies the UDDF generator block and the manufacturer record. The generator takes the Unity
 * application version and the current UTC time passed through RemoveMs. It adds a fixed program
 * name, the logbook type and the manufacturer record. GetUDDFManufacturer is also used by the
 * diver exporter for dive computers whose product is not -1.
 */
using System;
using UnityEngine;
using CalraTo;

namespace Assets.QuabeRix.Modules.UDDF.UDDFExport
{
    public static class UDDFExportFileHeader
    {
        /// <summary>
        /// Both Specified flags are set so the serializer writes the type and datetime elements.
        /// The time is taken on each call, so it records when the export runs.
        /// </summary>
        public static uddf_3_2_3.generator GetUDDFGeneratorInfo()
        {
            return new uddf_3_2_3.generator
            {
                version = Application.version,
                datetime = DateTime.UtcNow.RemoveMs(),
                name = "Tordefen Cloud Desktop",
                type = uddf_3_2_3.generatorType.logbook,
                typeSpecified = true,
                datetimeSpecified = true,
                manufacturer = GetUDDFManufacturer()
            };
        }

        /// <summary>
        /// A new object with constant values is built on each call, so callers each get their own
        /// instance.
        /// </summary>
        public static uddf_3_2_3.manufacturerType GetUDDFManufacturer()
        {
            return new uddf_3_2_3.manufacturerType
            {
                id = "Deepline_Instruments_Ltd",
                name = "Deepline Instruments, Ltd",
                address = GetTordefenAddress(),
                contact = GetTordefenContact()
            };
        }

        /// <summary>
        /// Every address field is a fixed constant.
        /// </summary>
        private static uddf_3_2_3.addressType GetTordefenAddress()
        {
            return new uddf_3_2_3.addressType
            {
                city = "Sampletown",
                country = "Exampleland",
                postcode = "X0X 0X0",
                province = "Example Province",
                street = "Unit 1, 123 Example Street"
            };
        }
        
        /// <summary>
        /// Each contact field is an array holding a single fixed entry.
        /// </summary>
        private static uddf_3_2_3.contactType GetTordefenContact()
        {
            return new uddf_3_2_3.contactType()
            {
                email = new string[] {"info@deepline.example"},
                fax = new string[] {"555-010-0101"},
                homepage = new string[] {"https://deepline.example"},
                language = new string[]{"English"},
                phone = new string[]{"555-010-0100"},
            };
        } 
    }
}
