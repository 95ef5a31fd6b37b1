namespace EniExport
{
    /// <summary>
    /// A group together with its first element: A() is the group, akm() the first element
    /// (null when the group is empty).
    /// </summary>
    internal class GroupWithFirst<T1, T2>
    {
        private readonly T1 group;
        private readonly T2 first;

        public GroupWithFirst(T1 group, T2 first)
        {
            this.group = group;
            this.first = first;
        }

        public T1 A()
        {
            return this.group;
        }

        public T2 akm()
        {
            return this.first;
        }
    }
}
