// Stand-in for the game server (plain): speaks the socket.io protocol of the client's SocketConnection
// (httpRequest/httpResponse, serverEvents, joinRoom/leaveRoom) and answers with the models, results and
// events in data/; it keeps no game rules.
// The plain HTTP routes below are this stand-in's own control API for the host program and the tests, not part
// of the game's protocol: GET /requests (the requests so far: {action, method, fields, headers}), DELETE /requests,
// POST /push[?room=R] (an array of events, emitted as serverEvents), POST /next ({action, statusCode?, msg?,
// result?, events?, models?, raw?, httpStatus?, delayMs?, drop?}: the next answer to that action, one-shot, queued),
// POST /models ({<model>: {members}}: merged into those models, their versions bumped), GET /sockets (ids and
// rooms), GET /files/<name> (data/files).
//
// Data: <model>.json (sent to a POST whose version field for it is older), results/<action>.<fields.type>.json or
// results/<action>.json (else {}), events/<action>.json (else []), cache.json (seconds a GET answer stays fresh).
// In data files a string "@now", "@now+N" or "@now-N" becomes the ISO date N seconds from the server's start,
// and "{{base}}" inside a string becomes this server's own address (http://127.0.0.1:<port>).
'use strict';
const http = require('http');
const fs = require('fs');
const path = require('path');
const zlib = require('zlib');
const crypto = require('crypto');
const { Server } = require('socket.io');

const DATA = path.join(__dirname, 'data');
process.stdout.on('error', () => {}); // the host may stop reading our log
// model name -> the request field that carries the client's version of it
const VERSION_FIELDS = { i18n: 'i', con: 'c', all: 'a', user: 'u', town: 't', map: 'm', group: 'g', wares: 'w' };

const startTime = Date.now();
let base = '';
const models = {};
const fileCache = new Map();
const overrides = new Map();
const requests = [];
let cacheLifetimes = {};

function resolve(value) {
  if (typeof value === 'string') {
    const m = /^@now(?:([+-])(\d+))?$/.exec(value);
    if (m) return new Date(startTime + (m[1] === '-' ? -1 : 1) * Number(m[2] || 0) * 1000).toISOString();
    return value.split('{{base}}').join(base);
  }
  if (Array.isArray(value)) return value.map(resolve);
  if (value && typeof value === 'object') {
    const out = {};
    for (const k of Object.keys(value)) out[k] = resolve(value[k]);
    return out;
  }
  return value;
}

function readData(rel) {
  if (!fileCache.has(rel)) {
    const file = path.join(DATA, rel);
    fileCache.set(rel, fs.existsSync(file) ? resolve(JSON.parse(fs.readFileSync(file, 'utf8'))) : undefined);
  }
  return fileCache.get(rel);
}

function resultFor(action, fields) {
  return (fields.type !== undefined && readData(`results/${action}.${fields.type}.json`)) ||
    readData(`results/${action}.json`) || {};
}

function modelsFor(fields) {
  const out = {};
  for (const [name, field] of Object.entries(VERSION_FIELDS)) {
    const v = Number(fields[field]);
    if (!(v >= models[name].version)) out[name] = models[name];
  }
  return out;
}

function takeOverride(action) {
  const queue = overrides.get(action);
  if (!queue || queue.length === 0) return {};
  return queue.shift();
}

function gzip64(text) {
  return zlib.gzipSync(Buffer.from(text, 'utf8')).toString('base64');
}

function answer(socket, request) {
  const received = Date.now();
  const fields = request.fields || {};
  const headers = request.headers || {};
  const action = fields.action;
  const isGet = request.method === 'Get';
  const { action: _, ...logged } = fields;
  console.log(`${request.method} ${action} ${JSON.stringify(logged)}`);
  requests.push({ action, method: request.method, fields, headers });

  const over = takeOverride(action);
  if (over.drop) return;

  let text;
  if (over.raw !== undefined) {
    text = over.raw;
  } else {
    const body = { statusCode: over.statusCode !== undefined ? over.statusCode : 1 };
    if (over.msg !== undefined) body.msg = over.msg;
    if (!isGet) body.models = Object.assign(modelsFor(fields), over.models);
    body.events = over.events || readData(`events/${action}.json`) || [];
    body.result = over.result !== undefined ? over.result : resultFor(action, fields);
    text = JSON.stringify(body);
  }

  const out = { requestID: request.requestID, statusCode: over.httpStatus || 200, headers: {} };
  if (isGet) {
    out.headers.etag = crypto.createHash('sha1').update(text).digest('hex');
    out.headers.expires = new Date(received + (cacheLifetimes[action] || 0) * 1000).toUTCString();
  }
  if (isGet && !over.httpStatus && headers['if-none-match'] === out.headers.etag) {
    out.statusCode = 304;
  } else {
    out.response = gzip64(text);
  }
  const send = () => {
    out.headers['x-server-in'] = String(received);
    out.headers['x-server-out'] = String(Date.now());
    socket.emit('httpResponse', out);
  };
  if (over.delayMs) setTimeout(send, over.delayMs);
  else send();
}

function json(res, status, value) {
  const text = value === undefined ? '' : JSON.stringify(value);
  res.writeHead(status, { 'content-type': 'application/json' });
  res.end(text);
}

function control(req, res) {
  const url = new URL(req.url, base);
  let raw = '';
  req.on('data', (chunk) => { raw += chunk; });
  req.on('end', () => {
    let body;
    try {
      body = raw ? resolve(JSON.parse(raw)) : undefined;
    } catch (e) {
      return json(res, 400, { error: 'body is not JSON' });
    }
    const route = `${req.method} ${url.pathname}`;
    if (route === 'GET /requests') return json(res, 200, requests);
    if (route === 'DELETE /requests') {
      requests.length = 0;
      return json(res, 204);
    }
    if (route === 'POST /push') {
      if (!Array.isArray(body)) return json(res, 400, { error: 'expected an array of events' });
      const room = url.searchParams.get('room');
      (room ? io.to(room) : io).emit('serverEvents', body);
      return json(res, 204);
    }
    if (route === 'POST /next') {
      if (!body || !body.action) return json(res, 400, { error: 'expected {action, ...}' });
      if (!overrides.has(body.action)) overrides.set(body.action, []);
      overrides.get(body.action).push(body);
      return json(res, 204);
    }
    if (route === 'POST /models') {
      if (!body || Object.keys(body).some((name) => !models[name])) return json(res, 400, { error: 'unknown model' });
      for (const [name, members] of Object.entries(body)) {
        models[name] = Object.assign({}, models[name], members, { version: models[name].version + 1 });
      }
      return json(res, 204);
    }
    if (route === 'GET /sockets') {
      return json(res, 200, [...io.sockets.sockets.values()].map((s) => ({ id: s.id, rooms: [...s.rooms].filter((r) => r !== s.id) })));
    }
    if (req.method === 'GET' && url.pathname.startsWith('/files/')) {
      const file = path.join(DATA, 'files', path.basename(url.pathname));
      if (!fs.existsSync(file)) return json(res, 404, { error: 'no such file' });
      res.writeHead(200);
      return res.end(fs.readFileSync(file));
    }
    json(res, 404, { error: 'no such route' });
  });
}

const server = http.createServer(control);
const io = new Server(server, { path: '/socket.io/', serveClient: false });

io.on('connection', (socket) => {
  socket.join('global');
  socket.on('joinRoom', (room) => {
    console.log(`joinRoom ${room}`);
    socket.join(room);
  });
  socket.on('leaveRoom', (room) => {
    console.log(`leaveRoom ${room}`);
    socket.leave(room);
  });
  socket.on('httpRequest', (arg) => {
    let request;
    try {
      request = typeof arg === 'string' ? JSON.parse(arg) : arg;
    } catch (e) {
      console.log(`bad httpRequest ${String(arg).slice(0, 200)}`);
      return;
    }
    answer(socket, request);
  });
});

server.listen(Number(process.env.GAME_SERVER_PORT) || 0, '127.0.0.1', () => {
  const port = server.address().port;
  base = `http://127.0.0.1:${port}`;
  for (const name of Object.keys(VERSION_FIELDS)) models[name] = readData(`${name}.json`);
  cacheLifetimes = readData('cache.json') || {};
  console.log(`listening on ${port}`);
});
