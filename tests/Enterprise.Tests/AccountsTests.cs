using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Communication.Cloud;
using CloudServer;
using QuabeRix.Modules.UserProfile;
using RalbeVia;
using UnityEngine;
using Xunit;

namespace Enterprise.Tests
{
    [Collection("Engine")]
    public class AccountsTests : IDisposable
    {
        private readonly string _root;
        private readonly LocalCloudServer _cloud;

        public AccountsTests()
        {
            _root = Path.Combine(Path.GetTempPath(), "accounts-tests-" + Guid.NewGuid().ToString("N"));
            Application.DataRoot = _root;
            Directory.CreateDirectory(UserAccountsPersistence.DefaultUsersPath);
            _cloud = new LocalCloudServer(Path.Combine(_root, "cloud"));
            _cloud.Start();
            CloudEndpoints.BaseUrl = _cloud.BaseUrl;
        }

        public void Dispose()
        {
            _cloud.Dispose();
            CloudEndpoints.BaseUrl = null;
        }

        // runs the engine's frames until the callback has been called
        private static T Wait<T>(Action<Action<T>> start)
        {
            EngineLoop.EnsureInit();
            var done = new TaskCompletionSource<T>();
            start(result => done.TrySetResult(result));
            for (int i = 0; i < 2000 && !done.Task.IsCompleted; i++)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(5);
            }
            Assert.True(done.Task.IsCompleted, "no answer");
            return done.Task.Result;
        }

        [Fact]
        public void PasswordTypedTwiceWithATrailingSpaceIsOnePassword()
        {
            Assert.Equal(string.Empty, CloudValidation.ValidatePasswordMessage("Abcdef1! ", "Abcdef1! "));
            Assert.NotEqual(string.Empty, CloudValidation.ValidatePasswordMessage("Abcdef1!", "Abcdef2!"));
        }
    }
}
