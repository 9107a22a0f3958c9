// Host for the edge-js bridges, loading one bridge method the way the booking application does:
//   node example/bridge.js BridgeCustomPos.CustomDLL SendCommandAsync '{"ipAddress":"127.0.0.1","port":9100,"cmd":"1062"}'
// Needs example/setup.sh and dotnet build first; run with EDGE_USE_CORECLR=1 and DOTNET_ROLL_FORWARD=Major.
const path = require('path');
const edge = require('edge-js');

const [typeName, methodName, payload = '{}'] = process.argv.slice(2);
const assembly = typeName.split('.')[0];
const method = edge.func({
  assemblyFile: path.join(__dirname, '..', assembly, 'bin', 'Debug', 'net10.0', assembly + '.dll'),
  typeName,
  methodName,
});

method(JSON.parse(payload), (error, result) => {
  if (error) throw error;
  console.log(JSON.stringify(result));
});
