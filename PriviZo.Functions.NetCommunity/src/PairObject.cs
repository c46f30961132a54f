namespace PriviZo.Functions.NetCommunity
{
    /// <summary>
    /// A contact of the invitation list: the name shown and the number the message goes to.
    /// </summary>
    public class PairObject
    {
        public PairObject(string name, string number)
        {
            Name = name;
            Number = number;
        }

        public string Name { get; private set; }
        public string Number { get; private set; }
    }
}
