// Stand-in for UniRx (Reactive Extensions for Unity): UniRx.Tuple, which UniRx kept for .NET 3.5; here each is a System.Tuple.
// Needed because src/UniRx/UnityEventExtensions.cs and Shield/Gacha/GachaGettingCharacter.cs name Tuple without `using System;`.
namespace UniRx
{
    public class Tuple<T1, T2> : System.Tuple<T1, T2> { public Tuple(T1 item1, T2 item2) : base(item1, item2) { } }
    public class Tuple<T1, T2, T3> : System.Tuple<T1, T2, T3> { public Tuple(T1 item1, T2 item2, T3 item3) : base(item1, item2, item3) { } }
    public class Tuple<T1, T2, T3, T4> : System.Tuple<T1, T2, T3, T4> { public Tuple(T1 item1, T2 item2, T3 item3, T4 item4) : base(item1, item2, item3, item4) { } }

    public static class Tuple
    {
        public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2) => new Tuple<T1, T2>(item1, item2);
        public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 item1, T2 item2, T3 item3) => new Tuple<T1, T2, T3>(item1, item2, item3);
        public static Tuple<T1, T2, T3, T4> Create<T1, T2, T3, T4>(T1 item1, T2 item2, T3 item3, T4 item4) => new Tuple<T1, T2, T3, T4>(item1, item2, item3, item4);
    }
}
