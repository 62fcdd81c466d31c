namespace GalteVio.Service.Interface
{
    public interface IToast
    {
        void Show(string message);
    }
}
