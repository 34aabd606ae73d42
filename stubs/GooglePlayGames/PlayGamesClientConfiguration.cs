// Replacement for the Google Play Games plug-in (not rebuilt): the configuration the platform is set
// up with before it is activated.
namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public bool SavedGames { get; private set; }
		public bool RequestsEmail { get; private set; }
		public bool RequestsServerAuthCode { get; private set; }
		public bool RequestsIdToken { get; private set; }

		public class Builder
		{
			private readonly PlayGamesClientConfiguration m_configuration = new PlayGamesClientConfiguration();

			public Builder EnableSavedGames()
			{
				m_configuration.SavedGames = true;
				return this;
			}

			public Builder RequestEmail()
			{
				m_configuration.RequestsEmail = true;
				return this;
			}

			public Builder RequestServerAuthCode(bool forceRefresh)
			{
				m_configuration.RequestsServerAuthCode = true;
				return this;
			}

			public Builder RequestIdToken()
			{
				m_configuration.RequestsIdToken = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return m_configuration;
			}
		}
	}
}
