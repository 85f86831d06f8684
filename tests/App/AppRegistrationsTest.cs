using System;
using System.Collections.Generic;
using System.Linq;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Models.MainWindow;
using DORRIFEN.ViewModels.Fullscreen.Settings;
using DORRIFEN.ViewModels.Main;
using Jalvetia.Econ.Core.Utilities.Caching;
using NUnit.Framework;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace DORRIFEN.Tests.App
{
    [TestFixture]
    public class AppRegistrationsTest
    {
        /// <summary>
        /// Hands every registration on to the container and keeps what was registered as what.
        /// </summary>
        private class RecordingRegistry : IContainerRegistry
        {
            private readonly IContainerExtension _container;

            public RecordingRegistry(IContainerExtension container)
            {
                _container = container;
            }

            public HashSet<Type> Registered { get; } = new HashSet<Type>();

            public List<Type> Built { get; } = new List<Type>();

            public HashSet<Type> Singletons { get; } = new HashSet<Type>();

            public IContainerRegistry Register(Type from, Type to) => Record(from, to, _container.Register(from, to));

            public IContainerRegistry Register(Type from, Type to, string name) => Record(from, to, _container.Register(from, to, name));

            public IContainerRegistry RegisterSingleton(Type from, Type to)
            {
                Singletons.Add(from);
                return Record(from, to, _container.RegisterSingleton(from, to));
            }

            public IContainerRegistry RegisterInstance(Type type, object instance) => Record(type, null, _container.RegisterInstance(type, instance));

            public IContainerRegistry Register(Type type, Func<IContainerProvider, object> factoryMethod) => Record(type, null, _container.Register(type, factoryMethod));

            public bool IsRegistered(Type type) => Registered.Contains(type);

            private IContainerRegistry Record(Type from, Type to, IContainerRegistry result)
            {
                Registered.Add(from);
                if (to != null)
                {
                    Built.Add(to);
                }

                return this;
            }
        }

        [Test]
        public void EveryConstructorParameterOfARegisteredTypeIsRegistered()
        {
            var registry = new RecordingRegistry(new UnityContainerExtension());
            // What the Prism application base registers before the program's registrations.
            var givenByPrism = new[] { typeof(IContainerExtension), typeof(IContainerProvider), typeof(IEventAggregator), typeof(IRegionManager), typeof(IDialogService) };

            AppRegistrations.RegisterTypes(registry);

            var missing = registry.Built
                .SelectMany(type => type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First().GetParameters()
                    .Where(p => !registry.IsRegistered(p.ParameterType) && !givenByPrism.Contains(p.ParameterType))
                    .Select(p => type.Name + "(" + p.ParameterType.Name + ")"))
                .ToList();
            Assert.IsEmpty(missing, string.Join(", ", missing));
        }

        [Test]
        public void WhatTheMainWindowSharesWithItsPartsIsOneInstance()
        {
            var registry = new RecordingRegistry(new UnityContainerExtension());

            AppRegistrations.RegisterTypes(registry);

            // The main window's view model, its toolbar, search panel and clock dialog work on these same objects;
            // the parameter screen reads the access level from the one BrandManager.
            var shared = new[] { typeof(MainWindowCommandParam), typeof(IMainToolBarViewModel), typeof(SearchPanelViewModel), typeof(SystemClockSettingsViewModel), typeof(IEconCaching), typeof(BrandManager) };
            var notShared = shared.Where(type => !registry.Singletons.Contains(type)).Select(type => type.Name).ToList();
            Assert.IsEmpty(notShared, string.Join(", ", notShared));
        }
    }
}
