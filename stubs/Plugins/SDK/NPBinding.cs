// Stand-in for the VoxelBusters native plugins: NPBinding, the entry to the plugin's services.
namespace VoxelBusters.NativePlugins
{
	public static class NPBinding
	{
		static NotificationService _notificationService;
		static GameServices _gameServices;

		public static NotificationService NotificationService
		{
			get
			{
				if (_notificationService == null)
					_notificationService = new NotificationService();
				return _notificationService;
			}
		}

		public static GameServices GameServices
		{
			get
			{
				if (_gameServices == null)
					_gameServices = new GameServices();
				return _gameServices;
			}
		}
	}
}
