// Stand-in for the SuperDog hardware licence-key API, which no registry serves.
// It stands for a machine with no key attached: every call answers DogStatus.KeyNotFound.
namespace SuperDog
{
    public enum DogStatus
    {
        StatusOk = 0,
        KeyNotFound = 7
    }

    public class DogFeature
    {
        public DogFeature(int feature)
        {
        }
    }

    public class Dog
    {
        public Dog(DogFeature feature)
        {
        }

        public DogStatus Login(string vendorCode) => DogStatus.KeyNotFound;

        public DogStatus Logout() => DogStatus.KeyNotFound;
    }

    public class DogFile
    {
        public DogFile(int fileId, Dog dog)
        {
        }

        public DogStatus Read(ref string value) => DogStatus.KeyNotFound;

        public DogStatus Read(byte[] buffer, int index, int count) => DogStatus.KeyNotFound;

        public DogStatus Write(string value) => DogStatus.KeyNotFound;
    }
}
