// Stand-in for the Unity engine: NativeArray, a view over memory owned elsewhere (a texture's pixels).
namespace Unity.Collections
{
    public struct NativeArray<T> where T : struct
    {
        private readonly T[] items;

        internal NativeArray(T[] items)
        {
            this.items = items;
        }

        public int Length
        {
            get { return items.Length; }
        }

        public T this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }
    }
}
