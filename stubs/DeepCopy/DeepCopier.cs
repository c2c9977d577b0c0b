// Stand-in for the DeepCopy package (DeepCopier.Copy), which no registry here serves:
// hands the deep copy on to the served package DeepCloner.
using Force.DeepCloner;

namespace DeepCopy
{
    public static class DeepCopier
    {
        public static T Copy<T>(T source)
        {
            return source.DeepClone();
        }
    }
}
