// Stand-in for CnControls.VirtualAxis (CN Controls on-screen pad); a named axis value that an on-screen control sets.
namespace CnControls
{
    public class VirtualAxis
    {
        public string Name { get; set; }
        public float Value { get; set; }

        public VirtualAxis(string name)
        {
            Name = name;
        }
    }
}
