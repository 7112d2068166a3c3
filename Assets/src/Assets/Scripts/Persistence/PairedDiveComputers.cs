using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuabeRix.Modules.DiveComputer.Legacy.DivingComputer;
using UnityEngine;

namespace Assets.Scripts.Persistence
{
    /// <summary>
    /// The dive computers this desktop has connected to, one DiveComputer line each in a file under
    /// the persistent data path; a computer is known by its serial number.
    /// </summary>
    public class PairedDiveComputers
    {
        private const string FILE_NAME = "PairedDiveComputers.txt";
        private static PairedDiveComputers _instance;
        private readonly List<DiveComputer> _diveComputers;

        public event EventHandler OnListChanged;

        public static PairedDiveComputers instance => _instance ??= new PairedDiveComputers();

        private static string FilePath => Path.Combine(Application.persistentDataPath, FILE_NAME);

        private PairedDiveComputers()
        {
            _diveComputers = File.Exists(FilePath)
                ? File.ReadAllLines(FilePath).Where(line => line.Length > 0).Select(line => new DiveComputer(line)).ToList()
                : new List<DiveComputer>();
        }

        public List<DiveComputer> List()
        {
            return new List<DiveComputer>(_diveComputers);
        }

        public void AddOrUpdate(DiveComputer diveComputer)
        {
            _diveComputers.RemoveAll(dc => dc.SerialNumber == diveComputer.SerialNumber);
            _diveComputers.Add(diveComputer);
            File.WriteAllLines(FilePath, _diveComputers.Select(dc => dc.ToString()));
            OnListChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
