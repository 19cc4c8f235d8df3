namespace TABGPhoton.Common
{
    public class TABGPlayerClient
    {
        public string PlayerName;
        public int GroupIndex;
        // The loot ids of the gear worn.
        public int[] GearData;
        // A loot id; int.MaxValue means no weapon.
        public int WeaponType;
    }
}
