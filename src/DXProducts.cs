using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace DevExpress.Notifications.Client {
    public interface IRegistryService {
        /// <summary>Opens a key of HKEY_LOCAL_MACHINE for reading, or gives null when it is absent.</summary>
        RegistryKey OpenLocalMachineKey(string name);
    }

    public class RegistryServiceImpl : IRegistryService {
        public RegistryKey OpenLocalMachineKey(string name) {
            return Registry.LocalMachine.OpenSubKey(name);
        }
    }

    /// <summary>
    /// One flag per product; the installer records each installed product's flag.
    /// </summary>
    [Flags]
    public enum DXProductKind : ulong {
    }

    public class DXInstalledProductInfo {
        readonly DXProductKind productKindMask;
        public DXInstalledProductInfo(string version, DXProductKind productKindMask) {
            Version = version;
            this.productKindMask = productKindMask;
        }
        public string Version { get; private set; }
        public DXProductKind GetProductKindMask() {
            return productKindMask;
        }
    }

    /// <summary>
    /// Reads the installed products. HKLM\Software\DXProducts has one subkey per installed
    /// version, holding one value per installed product whose data is that product's flag.
    /// </summary>
    public class DXProducts {
        const string StrProductsKey = @"Software\DXProducts";
        IRegistryService registryService;
        public DXProducts(IRegistryService registryService) {
            this.registryService = registryService;
        }
        public DXInstalledProductInfo[] GetInstalledProductsByVersion() {
            List<DXInstalledProductInfo> result = new List<DXInstalledProductInfo>();
            using (RegistryKey productsKey = registryService.OpenLocalMachineKey(StrProductsKey)) {
                if (productsKey == null) {
                    return result.ToArray();
                }
                foreach (string version in productsKey.GetSubKeyNames()) {
                    using (RegistryKey versionKey = productsKey.OpenSubKey(version)) {
                        DXProductKind mask = 0;
                        foreach (string product in versionKey.GetValueNames()) {
                            mask |= (DXProductKind)Convert.ToUInt64(versionKey.GetValue(product));
                        }
                        result.Add(new DXInstalledProductInfo(version, mask));
                    }
                }
            }
            return result.ToArray();
        }
    }
}
