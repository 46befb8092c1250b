/*
 * Reads the game's JSON through its own readers, in process, with the user and the network config
 * taken from the shared test container. Each user test resets the local data first, so the profile
 * it parses is the default one the game writes.
 */
using Engine.Net;
using Models;
using Xunit;

namespace Kitchen.Tests
{
	// The game's JSON read through its own readers.
	[Collection("in process")]
	public class JsonReadersTests
	{
		[Fact]
		public void theDefaultProfileFillsTheUserAndEncryptedMoneyIsDecrypted()
		{
			var user = InProcessGame.container.Resolve<IMUser>();
			// The reset comes before the profile is read, so data left by other tests in the same
			// collection cannot change the amounts asserted below.
			LocalDataManager.reset();
			var profile = externalLib.Json.ToObject(LocalDataManager.getAIResponce(null))["response"];
			user.update(profile);
			Assert.Equal(520, user.gold);
			Assert.Equal(20, user.money);
			Assert.Equal(50, user.energy);

			// Money stored encrypted is decrypted by update, so the encrypted string reads back as
			// 777.
			profile["u"]["m"] = Security.SecureData.EncryptRijndael("777");
			user.update(profile);
			Assert.Equal(777, user.money);
		}

		[Fact]
		public void aTaskCountsUpAndMovesToItsNextNeedOnceMet()
		{
			var user = InProcessGame.container.Resolve<IMUser>();
			LocalDataManager.reset();
			InProcessGame.container.Resolve<app.IGame>();
			user.updateTasksProgress();
			var serveGuests = user.tasks.Find(t => t.needType == TaskType.mans);
			user.updateTask(TaskType.mans, 4, true);
			Assert.Equal(4, serveGuests.progress);
			// The calls add up: 4 and then 8 give 12, not 8.
			user.updateTask(TaskType.mans, 8, true);
			Assert.Equal(12, serveGuests.progress);
			Assert.Equal(25, serveGuests.need);
		}

		[Fact]
		public void theNetworkSettingNamesTheActiveServer()
		{
			var config = InProcessGame.container.Resolve<NetConfig>();
			Assert.Equal("http://127.0.0.1:8765", config.getActiveServer().serverUrl);
			Assert.False(config.getActiveServer().isProduction);
		}
	}
}
