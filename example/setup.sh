#!/usr/bin/env bash
# Installs edge-js, the Node.js host that loads the bridges, and builds it on this machine.
set -euo pipefail
cd "$(dirname "$0")"

# edge-js's own install script would fetch prebuilt parts; its build is done below instead.
npm install --ignore-scripts

# edge's managed part asks for System.Console 4.3.1, which the NuGet registry here does not serve.
sed -i 's/"System.Console" Version="4.3.1"/"System.Console" Version="4.3.0"/' node_modules/edge-js/src/double/Edge.js/Edge.js.csproj

# The node-gyp inside npm builds edge's native module and its managed bootstrap; --nodedir points it at the
# headers of the installed node, so nothing is downloaded.
node_gyp="$(dirname "$(readlink -f "$(command -v npm)")")/../node_modules/node-gyp/bin/node-gyp.js"
node_prefix="$(dirname "$(dirname "$(readlink -f "$(command -v node)")")")"
(cd node_modules/edge-js && node "$node_gyp" configure build --release --nodedir="$node_prefix")
