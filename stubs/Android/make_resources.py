#!/usr/bin/env python3
# Stand-in for Xamarin.Android's resource build step: lower-cases the head's resource files, runs
# Debian's aapt on them and writes Resource.designer.cs with the names in the case of the originals.
import os, re, shutil, subprocess, sys

src_res, manifest, obj, namespace = sys.argv[1:5]
res, gen = os.path.join(obj, "res"), os.path.join(obj, "gen")
shutil.rmtree(res, ignore_errors=True)
os.makedirs(gen, exist_ok=True)
names = {}  # lower-cased name -> original name
ref = re.compile(r"@(\+?)(layout|drawable)/([A-Za-z0-9_]+)")
for folder in sorted(os.listdir(src_res)):
    if not os.path.isdir(os.path.join(src_res, folder)):
        continue
    for name in sorted(os.listdir(os.path.join(src_res, folder))):
        if not name.endswith(".xml"):
            continue
        base = name[:-4]
        names[base.lower()] = base
        with open(os.path.join(src_res, folder, name), encoding="utf-8") as f:
            text = ref.sub(lambda m: "@" + m.group(1) + m.group(2) + "/" + m.group(3).lower(), f.read())
        os.makedirs(os.path.join(res, folder), exist_ok=True)
        with open(os.path.join(res, folder, name.lower()), "w", encoding="utf-8") as f:
            f.write(text)
subprocess.run(["aapt", "package", "-f", "-m", "-J", gen, "--output-text-symbols", gen, "-M", manifest, "-S", res,
                "-I", "/usr/share/android-framework-res/framework-res.apk"], check=True)
kinds = {}
with open(os.path.join(gen, "R.txt"), encoding="utf-8") as f:
    for line in f:
        parts = line.split()
        if len(parts) < 4 or parts[0] != "int":
            continue
        kind, name, value = parts[1], parts[2], parts[3]
        if kind in ("layout", "drawable"):
            name = names.get(name, name)
        kinds.setdefault(kind, []).append((name, value))
out = ["namespace " + namespace, "{", "    public partial class Resource", "    {"]
for kind in sorted(kinds):
    out.append("        public partial class " + kind[0].upper() + kind[1:])
    out.append("        {")
    out += ["            public const int %s = %s;" % (n, v) for n, v in kinds[kind]]
    out.append("        }")
out += ["    }", "}", ""]
target = os.path.join(obj, "Resource.designer.cs")
text = "\n".join(out)
if not os.path.exists(target) or open(target, encoding="utf-8").read() != text:
    with open(target, "w", encoding="utf-8") as f:
        f.write(text)
