using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using DORRIFEN.Logic.Branded;
using DORRIFEN.ViewModels.DeviceList;
using DORRIFEN.ViewModels.Fullscreen.Settings;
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

            public IContainerRegistry RegisterInstance(Type type, object instance)
            {
                Singletons.Add(type);
                return Record(type, null, _container.RegisterInstance(type, instance));
            }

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

        /// <summary>
        /// Walks, as Unity builds them, the constructors of what the program resolves through
        /// App.ResolveInstance, the container's Resolve and ShowAsFullscreen, of the dialogs and
        /// dialog window registered by name with their view models, and of the view models that
        /// views wire up (AutoWireViewModel); the registrations are AppRegistrations' and App's.
        /// The types are read from the assembly's metadata: no WPF object is made.
        /// </summary>
        [Test]
        public void WhatTheProgramResolvesCanBeBuiltFromTheRegistrations()
        {
            var registry = new RecordingRegistry(new UnityContainerExtension());
            AppRegistrations.RegisterTypes(registry);
            var paths = Directory.GetFiles(RuntimeEnvironment.GetRuntimeDirectory(), "*.dll").Concat(Directory.GetFiles(AppContext.BaseDirectory, "*.dll"));
            using var context = new MetadataLoadContext(new PathAssemblyResolver(paths));
            var graph = new ConstructorGraph(context, context.LoadFromAssemblyPath(typeof(AppRegistrations).Assembly.Location));
            var calls = graph.GenericCalls().ToList();

            // What the Prism application base registers, then App's and AppRegistrations' registrations.
            foreach (var given in new[] { typeof(IContainerExtension), typeof(IContainerProvider), typeof(IEventAggregator), typeof(IRegionManager), typeof(IDialogService), typeof(IDialogWindow) }.Concat(registry.Registered))
            {
                graph.Registered[given.FullName] = null;
            }

            foreach (var (method, types) in calls.Where(call => call.Method.StartsWith("ContainerExtensions.Register")))
            {
                graph.Registered[types[0].FullName] = method.EndsWith("RegisterInstance") ? null : types.Last();
            }

            var dialogs = calls.Where(call => call.Method.StartsWith("DialogRegistration.")).SelectMany(call => call.Types).ToList();
            var fullscreenChildren = calls.Where(call => call.Method == "CompositeViewServiceExtensions.ShowAsFullscreen").SelectMany(call => call.Types).ToList();
            var resolved = calls.Where(call => call.Method is "App.ResolveInstance" or "ContainerExtensions.Resolve" or "ICompositeService.ShowCompositeViews").SelectMany(call => call.Types);
            var autoWired = graph.AutoWiredViews().ToList();
            var roots = resolved.Concat(dialogs).Concat(fullscreenChildren).Concat(autoWired.Select(graph.ViewModelOf)).Distinct().ToList();

            var faults = roots.Select(graph.Fault).Where(fault => fault != null).ToList();
            Assert.IsEmpty(faults, string.Join(Environment.NewLine, faults));
            Assert.That(roots.Select(root => root.Name), Has.Member("EsmMioConfigurator").And.Member("LoginView").And.Member("NotificationDialogViewModel").And.Member("PhotoAlbumManagerViewModel"));
            // A full-screen child takes its view model in its constructor or wires it up; else its screen binds to nothing.
            var withoutViewModel = fullscreenChildren.Where(child => !autoWired.Contains(child) && !child.GetConstructors().Any(c => c.GetParameters().Any(p => p.ParameterType.Name.EndsWith("ViewModel")))).Select(child => child.Name).ToList();
            Assert.IsEmpty(withoutViewModel, string.Join(", ", withoutViewModel));
        }

        /// <summary>
        /// What the program shares between two resolves is one instance: the device list view model
        /// that its screen fills and its layout takes, and each feature translator. The clock view
        /// model is none: the main window stops its own one's timer, the clock dialog gets its own.
        /// (The visibility translators' WPF values and the clock's kernel32 calls do not load here,
        /// so the registrations are read.)
        /// </summary>
        [Test]
        public void WhatTheProgramSharesIsOneInstanceAndTheClockDialogGetsItsOwn()
        {
            var registry = new RecordingRegistry(new UnityContainerExtension());

            AppRegistrations.RegisterTypes(registry);

            Assert.That(registry.Singletons, Is.SupersetOf(new[] { typeof(DeviceListViewModel), typeof(FeatureEnabledTranslator), typeof(FeatureVisibilityTranslator), typeof(FeatureVisibilityTranslatorCollapsed) }));
            Assert.That(registry.Singletons, Has.No.Member(typeof(SystemClockSettingsViewModel)));
        }

        /// <summary>
        /// The constructor graph of the program's types as Unity walks it: a registered type is built
        /// as what it is mapped to; an unregistered class by its longest constructor whose parameters
        /// each have a default, are registered or are classes; anything else cannot be built.
        /// </summary>
        private class ConstructorGraph : ISignatureTypeProvider<Type, object>
        {
            private readonly MetadataLoadContext _context;
            private readonly Assembly _program;

            public ConstructorGraph(MetadataLoadContext context, Assembly program)
            {
                _context = context;
                _program = program;
            }

            /// <summary>
            /// Registered type by full name, with what it is built as (null: an instance, a factory or Prism's own).
            /// </summary>
            public Dictionary<string, Type> Registered { get; } = new Dictionary<string, Type>();

            /// <summary>
            /// Every generic method instantiation in the program (its MethodSpec table): method as Type.Name,
            /// and its type arguments that are no generic parameters.
            /// </summary>
            public IEnumerable<(string Method, Type[] Types)> GenericCalls()
            {
                using var pe = new PEReader(File.OpenRead(_program.Location));
                var reader = pe.GetMetadataReader();
                for (var row = 1; row <= reader.GetTableRowCount(TableIndex.MethodSpec); row++)
                {
                    var spec = reader.GetMethodSpecification(MetadataTokens.MethodSpecificationHandle(row));
                    string name, owner;
                    if (spec.Method.Kind == HandleKind.MethodDefinition)
                    {
                        var method = reader.GetMethodDefinition((MethodDefinitionHandle)spec.Method);
                        (name, owner) = (reader.GetString(method.Name), reader.GetString(reader.GetTypeDefinition(method.GetDeclaringType()).Name));
                    }
                    else
                    {
                        var member = reader.GetMemberReference((MemberReferenceHandle)spec.Method);
                        name = reader.GetString(member.Name);
                        owner = member.Parent.Kind == HandleKind.TypeReference ? reader.GetString(reader.GetTypeReference((TypeReferenceHandle)member.Parent).Name)
                            : member.Parent.Kind == HandleKind.TypeDefinition ? reader.GetString(reader.GetTypeDefinition((TypeDefinitionHandle)member.Parent).Name) : "";
                    }

                    yield return (owner + "." + name, spec.DecodeSignature(this, null).Where(type => type != null).ToArray());
                }
            }

            /// <summary>
            /// The built views whose XAML sets AutoWireViewModel.
            /// </summary>
            public IEnumerable<Type> AutoWiredViews()
            {
                return Directory.GetFiles(Sources, "*.xaml", SearchOption.AllDirectories)
                    .Select(File.ReadAllText)
                    .Where(xaml => xaml.Contains("ViewModelLocator.AutoWireViewModel=\"True\""))
                    .Select(xaml => _program.GetType(Regex.Match(xaml, "x:Class=\"([^\"]+)\"").Groups[1].Value))
                    .Where(view => view != null);
            }

            /// <summary>
            /// The view model an auto-wired view gets from the locator: the one App registers for it,
            /// else the one of the convention (".Views." as ".ViewModels.", with Model added).
            /// </summary>
            public Type ViewModelOf(Type view)
            {
                var registered = Regex.Match(File.ReadAllText(Path.Combine(Sources, "DORRIFEN", "App.xaml.cs")),
                    @"^\s*ViewModelLocationProvider\.Register\(typeof\(" + view.Name + @"\), typeof\((\w+)\)\)", RegexOptions.Multiline).Groups[1].Value;
                return (registered != "" ? _program.GetTypes().Single(type => type.Name == registered) : _program.GetType(view.FullName.Replace(".Views.", ".ViewModels.") + "Model"))
                    ?? throw new AssertionException(view.Name + " gets no view model");
            }

            private static string Sources
            {
                get
                {
                    var folder = new DirectoryInfo(AppContext.BaseDirectory);
                    while (!File.Exists(Path.Combine(folder.FullName, "DORRIFEN.sln")))
                    {
                        folder = folder.Parent;
                    }

                    return Path.Combine(folder.FullName, "002_DORRIFEN", "src");
                }
            }

            /// <summary>
            /// Why the type cannot be built; null when it can.
            /// </summary>
            public string Fault(Type type) => Fault(type, new List<Type>());

            private string Fault(Type type, List<Type> path)
            {
                if (type == null)
                {
                    return "a WPF type";
                }

                if (Registered.TryGetValue(type.FullName, out var target) && target != type)
                {
                    return target == null ? null : Fault(target, path);
                }

                if (!IsClass(type))
                {
                    return type.Name + " (not registered)";
                }

                if (path.Contains(type))
                {
                    return type.Name + " (needs itself)";
                }

                path.Add(type);
                // When none fits, the longest tells what is missing.
                var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).ToList();
                var constructor = constructors.FirstOrDefault(c => c.GetParameters().All(p => p.HasDefaultValue || (TypeOf(p) is Type t && (Registered.ContainsKey(t.FullName) || IsClass(t)))))
                    ?? constructors.FirstOrDefault();
                var fault = constructor == null ? "no public constructor"
                    : constructor.GetParameters().Where(p => !p.HasDefaultValue).Select(p => Fault(TypeOf(p), path)).FirstOrDefault(f => f != null);
                path.Remove(type);
                return fault == null ? null : type.Name + " <- " + fault;
            }

            private static Type TypeOf(ParameterInfo parameter)
            {
                try
                {
                    return parameter.ParameterType;
                }
                catch (FileNotFoundException)
                {
                    return null;
                }
            }

            private static bool IsClass(Type type)
            {
                if (type.IsInterface || type.IsAbstract || type.IsGenericParameter || type.IsArray || type.FullName == "System.String")
                {
                    return false;
                }

                try
                {
                    return !type.IsValueType;
                }
                catch (FileNotFoundException)
                {
                    // Its base class is WPF's, whose assemblies this context does not hold: a class.
                    return true;
                }
            }

            public Type GetTypeFromDefinition(MetadataReader reader, TypeDefinitionHandle handle, byte rawTypeKind)
            {
                var definition = reader.GetTypeDefinition(handle);
                var name = reader.GetString(definition.Name);
                return definition.GetDeclaringType().IsNil
                    ? _program.GetType(reader.GetString(definition.Namespace) + "." + name)
                    : GetTypeFromDefinition(reader, definition.GetDeclaringType(), rawTypeKind)?.GetNestedType(name, BindingFlags.Public | BindingFlags.NonPublic);
            }

            public Type GetTypeFromReference(MetadataReader reader, TypeReferenceHandle handle, byte rawTypeKind)
            {
                var reference = reader.GetTypeReference(handle);
                var name = reader.GetString(reference.Name);
                try
                {
                    return reference.ResolutionScope.Kind switch
                    {
                        HandleKind.TypeReference => GetTypeFromReference(reader, (TypeReferenceHandle)reference.ResolutionScope, rawTypeKind)?.GetNestedType(name, BindingFlags.Public | BindingFlags.NonPublic),
                        HandleKind.AssemblyReference => _context.LoadFromAssemblyName(reader.GetAssemblyReference((AssemblyReferenceHandle)reference.ResolutionScope).GetAssemblyName())
                            .GetType(reader.GetString(reference.Namespace) + "." + name),
                        _ => _program.GetType(reader.GetString(reference.Namespace) + "." + name)
                    };
                }
                catch (FileNotFoundException)
                {
                    return null;
                }
            }

            public Type GetTypeFromSpecification(MetadataReader reader, object genericContext, TypeSpecificationHandle handle, byte rawTypeKind) => reader.GetTypeSpecification(handle).DecodeSignature(this, genericContext);

            public Type GetGenericInstantiation(Type genericType, ImmutableArray<Type> typeArguments) => genericType == null || typeArguments.Contains(null) ? null : genericType.MakeGenericType(typeArguments.ToArray());

            public Type GetPrimitiveType(PrimitiveTypeCode typeCode) => _context.CoreAssembly.GetType("System." + typeCode);

            public Type GetSZArrayType(Type elementType) => elementType?.MakeArrayType();

            public Type GetArrayType(Type elementType, ArrayShape shape) => elementType?.MakeArrayType(shape.Rank);

            public Type GetGenericMethodParameter(object genericContext, int index) => null;

            public Type GetGenericTypeParameter(object genericContext, int index) => null;

            public Type GetByReferenceType(Type elementType) => null;

            public Type GetPointerType(Type elementType) => null;

            public Type GetPinnedType(Type elementType) => null;

            public Type GetFunctionPointerType(MethodSignature<Type> signature) => null;

            public Type GetModifiedType(Type modifier, Type unmodifiedType, bool isRequired) => unmodifiedType;
        }
    }
}
