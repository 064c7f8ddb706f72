// Stand-in for the SuperDog dongle SDK (a licence device): only the members CSuperDog calls.
// No dongle is ever present: every call answers DogNotFound. It holds no key, feature or vendor code.
namespace SuperDog
{
    public enum DogStatus
    {
        StatusOk = 0,
        DogNotFound = 7
    }

    public class DogFeature
    {
        public static DogFeature FromFeature(int feature)
        {
            return new DogFeature();
        }
    }

    public class Dog
    {
        public Dog(DogFeature feature)
        {
        }

        public DogStatus Login(string vendorCode, string scope)
        {
            return DogStatus.DogNotFound;
        }

        public DogStatus Encrypt(byte[] data)
        {
            return DogStatus.DogNotFound;
        }

        public DogStatus Decrypt(byte[] data)
        {
            return DogStatus.DogNotFound;
        }

        public DogStatus Logout()
        {
            return DogStatus.DogNotFound;
        }
    }
}
