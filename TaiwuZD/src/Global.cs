/*
 * The program's shared state: where the open save lies and whether the game's tables and a save
 * are loaded. Each change is raised, so views and commands can follow it.
 */
namespace TaiwuZD
{
    using Taiwu.Class;

    public class Global : BindableBase
    {
        public static Global Inst { get; } = new Global();

        private string _StorageFilePath;
        private bool _IsSFLoaded;
        private bool _IsAssetsLoaded;

        public string StorageFilePath
        {
            get => _StorageFilePath;
            set => SetProperty(ref _StorageFilePath, value);
        }

        public bool IsSFLoaded
        {
            get => _IsSFLoaded;
            set => SetProperty(ref _IsSFLoaded, value);
        }

        public bool IsAssetsLoaded
        {
            get => _IsAssetsLoaded;
            set => SetProperty(ref _IsAssetsLoaded, value);
        }
    }
}
